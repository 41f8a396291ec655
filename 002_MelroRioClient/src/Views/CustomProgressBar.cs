/*
 * A progress bar whose bindable Progress property animates the base bar over 1250 ms instead of
 * jumping straight to the value. It uses a different easing when the value rises than when it
 * falls.
 */
using System;

namespace MelroRio.Client.Views
{
    public class CustomProgressBar : ProgressBar
    {
        public static BindableProperty ProgressProperty = BindableProperty.Create(nameof(Progress),
          typeof(double),
          typeof(CustomProgressBar),
          default(double), BindingMode.OneWay,
          propertyChanged: (b, o, n) => ProgressBarProgressChanged((CustomProgressBar)b, (double)n));

        public double Progress
        {
            get { return (double)GetValue(ProgressProperty); }
            set { SetValue(ProgressProperty, value); }
        }

        private static async void ProgressBarProgressChanged(CustomProgressBar progressBar, double progress)
        {
            progressBar.CancelAnimations();

            // The cast reads the base bar's current animated value, not the new target. For
            // example, 0.2 to 0.6 uses BounceIn and 0.6 to 0.2 uses BounceOut.
            if (((ProgressBar)progressBar).Progress < progress)
            {
                await progressBar.ProgressTo(progress, 1250, Easing.BounceIn);
            }
            else
            {
                await progressBar.ProgressTo(progress, 1250, Easing.BounceOut);
            }
        }
    }
}
