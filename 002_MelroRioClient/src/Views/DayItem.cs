/*
 * A calendar day label that shows the day of the month of its Date. It maps its enabled and
 * selected flags to the Disabled, Selected or Normal visual state.
 */
using System;

namespace MelroRio.Client.Views
{
    public class DayItem : Label
    {
        private DateTime _date;

        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(propertyName: nameof(IsSelected),
              returnType: typeof(bool),
              declaringType: typeof(DayItem),
              defaultValue: false,
              defaultBindingMode: BindingMode.OneWay,
              propertyChanged: ViewStateChanged);
        /// <summary>
        /// This runs only when IsSelected changes, so enabling or disabling the label alone does
        /// not update its visual state.
        /// </summary>
        private static void ViewStateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is not DayItem view)
                return;

            if (!view.IsEnabled)
            {
                VisualStateManager.GoToState(view, "Disabled");
            }
            else
            {
                VisualStateManager.GoToState(view, view.IsSelected ? "Selected" : "Normal");
            }
        }

        public DateTime Date
        {
            get => _date;
            set
            {
                _date = value;
                // Only the day number is shown; for example, March 7 displays 7.
                this.Text = value.Day.ToString();
                this.OnPropertyChanged(nameof(this.Date));
            }
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }
        public DayItem()
        {
            // Labels start disabled and stay that way until enabled explicitly.
            this.IsEnabled = false;
        }
    }
}
