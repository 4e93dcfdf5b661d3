/*
 * Wraps one reference-typed item together with a selected flag, a check-indicator orientation and
 * a relative position.
 */
using iTimeKeep.Client.ViewModels;



namespace iTK_UniversalCore.ViewModels
{
    public class SelectableFilterItem<T> : TimeKeepViewModelSimplified where T: class
    {
        private bool _selected;
        private EnumSelectionIndicatorsOrientation _checkOrientation;

        public SelectableFilterItem(T item)
        {
            Item = item;
        }

        public T Item { get; set; }


        /// <summary>
        /// Selected and CheckOrientation are written through the base SetValue with their backing
        /// fields, whereas Item and RelativePosition are plain auto-properties.
        /// </summary>
        public bool Selected
        {
            get { return _selected; }

            set { SetValue(ref _selected, value); }
        }


        public EnumSelectionIndicatorsOrientation CheckOrientation
        {
            get { return _checkOrientation; }

            set { SetValue(ref _checkOrientation, value); }
        }

        public int RelativePosition { get; set; }
    }
}
