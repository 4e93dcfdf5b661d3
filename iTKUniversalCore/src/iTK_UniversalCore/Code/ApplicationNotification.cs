/*
 * A bindable notification: its id and level are fixed when it is built, while the label, command
 * label, action command, handler and raised flag are observable properties that raise change
 * events through ObservableObject. A handler fills in the label, command label and action command,
 * and HasCommand is derived from the command so a view can show or hide an action. CheckStatus is
 * a hook that does nothing here and that subclasses may override.
 */
namespace iTK_UniversalCore.Code
{
    using iTK_UniversalCore.ViewModels;

    public class ApplicationNotification : ObservableObject, IApplicationNotification
    {
        /// <summary>
        /// Values are explicit and 2 is unused; code that stores or compares the numbers depends on
        /// them.
        /// </summary>
        public enum ApplicationNotificationLevel
        {
            Error = 0,
            Warning = 1,
            Update =3,
            Confirmation = 4
        }

        /// <summary>
        /// Protected setters mean only the constructor or a subclass can change the id and level
        /// after creation.
        /// </summary>
        public string NotificationId { get; protected set; }
        public ApplicationNotificationLevel Level { get; protected set; }

        private bool _isRaised;
        public bool IsRaised
        {
            get { return _isRaised; }
            set
            {
                // Change notification fires only when the value really changes.
                if (value != _isRaised)
                {
                    _isRaised = value;
                    base.OnPropertyChanged(nameof(IsRaised));
                }
            }
        }

        private INotificationHandler _handler;
        public INotificationHandler Handler
        {
            get
            {
                return this._handler;
            }
            // Unlike the other setters, this one raises a change notification even when the same
            // handler is assigned.
            set
            {
                this._handler = value;
                base.OnPropertyChanged(nameof(Handler));
            }
        }

        public ApplicationNotification(string notificationId, ApplicationNotificationLevel level)
        {
            this.NotificationId = notificationId;
            this.Level = level;
            // Since _isRaised already starts as false, the setter's equality check means this
            // assignment raises no change event.
            this.IsRaised = false;
        }

        /// <summary>
        /// Empty in this class; calling it has no effect unless a subclass overrides it.
        /// </summary>
        public virtual void CheckStatus() { }

        private string _label;
        public string Label
        {
            get
            {
                return this._label;
            }
            set
            {
                // String != compares contents, so assigning equal text held in a different string
                // object raises no event.
                if (value != this._label)
                {
                    this._label = value;
                    base.OnPropertyChanged(nameof(Label));
                }
            }
        }

        private AsyncCommand _actionCommand;
        public AsyncCommand ActionCommand
        {
            get
            {
                return this._actionCommand;
            }
            set
            {
                if (value != this._actionCommand)
                {
                    this._actionCommand = value;
                    base.OnPropertyChanged(nameof(ActionCommand));
                    // HasCommand is derived from ActionCommand, so both notifications are raised
                    // together.
                    base.OnPropertyChanged(nameof(HasCommand));
                }
            }
        }

        private string _commandLabel;
        public string CommandLabel
        {
            get
            {
                return this._commandLabel;
            }
            set
            {
                if (value != this._commandLabel)
                {
                    this._commandLabel = value;
                    base.OnPropertyChanged(nameof(CommandLabel));
                }
            }
        }

        /// <summary>
        /// Has no backing field; it is recomputed on every read and is true exactly when
        /// ActionCommand is not null.
        /// </summary>
        public bool HasCommand
        {
            get
            {
                if (ActionCommand != null)
                {
                    return true;
                }

                return false;
            }
        }

    }
}
