using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using iTimeKeep.Client;

namespace iTK_UniversalCore
{
    public class FluidTile : Fluid.FluidBase
    {
        public FluidTile()
        {
        }
    }

    /// <summary>
    /// Provides the necessary behaviors for tile commands (optional)
    /// and the Flick gesture (optional).
    /// </summary>
    /// <typeparam name="T">
    /// Type of the source object. This depends on how
    /// the tile is to be used.
    /// </typeparam>
    public class FluidTile<T> : FluidTile where T : INotifyPropertyChanged
    {
        /// <summary>
        /// Text indicating the purpose of this tile.
        /// </summary>
        public string Header { get; set; }

        /// <summary>
        /// Text describing the value of the tile.
        /// </summary>
        public string Body
        {
            // Throws KeyNotFoundException when no "Body" getter has been set; subclasses are
            // expected to set one in their constructors.
            get => GetPropertyValue();
        }

        /// <summary>
        /// Boolean value to determine if this tile should
        /// be visible.
        /// </summary>
        public bool Visible
        {
            get => GetBoolPropertyValue();
        }

        /// <summary>
        /// Tap gesture command.
        /// </summary>
        public AsyncCommand Activate { get; set; }

        /// <summary>
        /// Flick gesture command.
        /// </summary>
        public AsyncCommand Flick { get; set; }

        /// <summary>
        /// Temporary flick left gesture.
        /// </summary>
        public AsyncCommand SlideLeft { get; set; }

        /// <summary>
        /// Temporary flick right gesture.
        /// </summary>
        public AsyncCommand SlideRight { get; set; }

        /// <summary>
        /// Hold gesture command.
        /// </summary>
        public AsyncCommand Hold { get; set; }

        /// <summary>
        /// Returns the object for this tile, even if equal to null.
        /// </summary>
        public T Source { get; private set; }

        /// <summary>
        /// The tile properties that change with each source property.
        /// </summary>
        private Dictionary<string, List<string>> Dependencies { get; set; }

        /// <summary>
        /// The function that gives each tile property its text.
        /// </summary>
        private Dictionary<string, Func<string>> ValueGetters { get; set; }

        /// <summary>
        /// Constructor for constructing a tile with a data
        /// context (view model instance). The context is
        /// optional.
        /// </summary>
        /// <param name="source">
        /// Data to be placed on the tile.
        /// </param>
        public FluidTile(T source) : base()
        {
            // The dictionaries must exist before any SetGetter or AddDependency call; the base
            // constructor sets "Visible" to "true" by default.
            Dependencies = new Dictionary<string, List<string>>();
            ValueGetters = new Dictionary<string, Func<string>>();
            Source = source;
            // Source may be null, as in CommandFluidTile, and then the tile has no property-change
            // subscription.
            if (!ReferenceEquals(Source, null))
            {
                Source.PropertyChanged += SourceObjectPropertyChanged;
            }

            SetGetter("Visible", () => "true");
        }

        /// <summary>
        /// The handler keeps the tile alive from the source's event, so this finalizer cannot run
        /// while the source is still alive.
        /// </summary>
        ~FluidTile()
        {
            if (!ReferenceEquals(Source, null))
            {
                Source.PropertyChanged -= SourceObjectPropertyChanged;
            }
        }

        /// <summary>
        /// Re-raises PropertyChanged for every tile property mapped to the changed source property.
        /// </summary>
        private void SourceObjectPropertyChanged(object e, PropertyChangedEventArgs args)
        {
            if (Dependencies.ContainsKey(args.PropertyName))
            {
                foreach (var binding in GetBindings(args.PropertyName))
                {
                    OnPropertyChanged(binding);
                }
            }
        }

        /// <summary>
		/// Allows to declare dependencies such that a property is notified when another one is changed.
        /// </summary>
        /// <param name="propertyName">Property to notify as the source property changes.</param>
        /// <param name="sourcePropertyName">Source of the notification.</param>
        public void AddDependency(string propertyName, string sourcePropertyName)
        {
            // Duplicate registrations are ignored, so a tile property is notified only once per
            // source change.
            var bindings = GetBindings(sourcePropertyName);
            if (!bindings.Contains(propertyName))
            {
                bindings.Add(propertyName);
            }
        }

        public void SetGetter(string propertyName, Func<string> getter)
        {
            if (ValueGetters.ContainsKey(propertyName))
            {
                ValueGetters.Remove(propertyName);
            }
            ValueGetters[propertyName] = getter;
        }

        private string GetPropertyValue([CallerMemberName]string propertyName = null)
        {
            return ValueGetters[propertyName]();
        }

        private bool GetBoolPropertyValue([CallerMemberName]string propertyName = null)
        {
            return iTimeKeepUtils.BooleanFromGlobalString(GetPropertyValue(propertyName));
        }

        /// <summary>
        /// Creates and stores an empty list for an unknown key, so a lookup alone adds an entry to
        /// Dependencies.
        /// </summary>
        private List<string> GetBindings(string sourcePropertyName)
        {
            if (Dependencies.ContainsKey(sourcePropertyName))
            {
                return Dependencies[sourcePropertyName];
            }

            var bindings = new List<string>();
            Dependencies[sourcePropertyName] = bindings;
            return bindings;
        }
    }

    /// <summary>
    /// Shows the work dat for this tile.
    /// </summary>
    public class WorkDateFluidTile : FluidTile<TimeEntryModel>
    {
        public WorkDateFluidTile(TimeEntryModel timecard)
            : base(timecard)
        {
            SetGetter("Body", () => timecard.WorkDateFormatted);
            AddDependency("Body", "WorkDateFormatted");
        }
    }

    /// <summary>
    /// Displays a total work hours value formatted for humans.
    /// </summary>
    public class WorkHoursFluidTile : FluidTile<TimeEntryModel>
    {
        public WorkHoursFluidTile(TimeEntryModel timecard)
            : base(timecard)
        {
            SetGetter("Body", () => timecard.WorkHoursFormatted);
            AddDependency("Body", "WorkHoursFormatted");

            // Shows work hours only when the entry is not in timer mode; the timer tile below is
            // the inverse.
            SetGetter("Visible", () => Source.IsInTimerMode ? "false" : "true");
            AddDependency("Visible", "IsInTimerMode");
        }
    }

    /// <summary>
    /// Displays a total running timer value formatted for humans.
    /// </summary>
    public class WorkHoursTimerFluidTile : FluidTile<TimeEntryModel>
    {
        public WorkHoursTimerFluidTile(TimeEntryModel timecard)
            : base(timecard)
        {
            SetGetter("Body", () => timecard.TotalTimerRunningTimeInMsFormatted);
            AddDependency("Body", "TotalTimerRunningTimeInMsFormatted");

            SetGetter("Visible", () => Source.IsInTimerMode ? "true" : "false");
            AddDependency("Visible", "IsInTimerMode");
        }
    }

    /// <summary>
    /// Displays the matter ID of a timecard.
    /// </summary>
    public class MatterFluidTile : FluidTile<TimeEntryModel>
    {
        public MatterFluidTile(TimeEntryModel timecard)
            : base(timecard)
        {
            SetGetter("Body", () => timecard.MatterId);
            AddDependency("Body", "MatterId");
        }
    }

    /// <summary>
    /// Indicates matter alerts for a Matter.
    /// </summary>
    public class MatterAlertsFluidTile : FluidTile<TimeEntryModel>
    {
        public MatterAlertsFluidTile(TimeEntryModel timecard)
            : base(timecard)
        {
            // Body and Visible depend on TheMatterConstraints, and Visible also on MatterId,
            // because HasAlerts is read through them.
            SetGetter("Body", () =>
            {
                // Description of alerts count/values for current matter { constraints }.
                return Source.HasAlerts ? $"{Source.TheMatterConstraints.MatterAlerts.Count}" : "none";
			});

            SetGetter("Visible", () => Source.HasAlerts ? "true" : "false");

            AddDependency("Body", "TheMatterConstraints");
            AddDependency("Visible", "TheMatterConstraints");
            AddDependency("Visible", "MatterId");
        }
    }

    #region SuggestionTiles
    /// <summary>
    /// Operates as a visible button on a view - no data - just an action.
    /// </summary>
    public class CommandFluidTile : FluidTile<ObservableObject>
    {
        public CommandFluidTile(string header, string body)
            : base(null)
        {
            Header = header;
            SetGetter("Body", () => body);
        }
    }
    /// <summary>
    /// This is a general purpose class for suggestion values. The accept command is set externally
    /// </summary>
    public class SuggestionFluidTile : FluidTile<ObservableObject>
    {
        /// <summary>
        /// Wraps a new empty ObservableObject so the tile is never null-sourced. The command name
        /// includes the suggestion identity.
        /// </summary>
        public SuggestionFluidTile(iTimeKeepContracts.v3.Recommend.Suggestion suggestion, string body, Func<System.Threading.Tasks.Task> acceptCommand)
            : base(new ObservableObject())
        {
            Header = suggestion.PartType;
            SetGetter("Body", () => body);

            Activate = new AsyncCommand(acceptCommand, "suggestion:" + suggestion.GetIdentity());
        }
    }

    public class MatterSuggestionFluidTile : SuggestionFluidTile
    {
        public iTimeKeepContracts.v3.Matter TheMatter { get; set; }


        public MatterSuggestionFluidTile(iTimeKeepContracts.v3.Recommend.Suggestion suggestion, iTimeKeepContracts.v3.Matter matter, Func<System.Threading.Tasks.Task> acceptCommand)
            : base(suggestion: suggestion, body: "", acceptCommand: acceptCommand)
        {
            this.Header = "matter";
            SetGetter("Body", () => suggestion.Value);
            this.TheMatter = matter;
        }
    }




    public class MatterSearchSuggestionFluidTile : SuggestionFluidTile
    {
        public MatterSearchSuggestionFluidTile(iTimeKeepContracts.v3.Recommend.Suggestion suggestion, Func<System.Threading.Tasks.Task> acceptCommand)
            : base(suggestion: suggestion, body: "", acceptCommand: acceptCommand)
        {
            this.Header = "search";
            string keywords = "";
            // Each keyword is followed by a space, so Body ends with a trailing space.
            foreach (string s in suggestion.Keywords)
            {
                keywords += s + " ";
            }
            SetGetter("Body", () => keywords);
        }
    }
    #endregion
}
