/*
 * Fades the triggering element to 0.8 opacity when IsVisible is set, otherwise to transparent.
 */
namespace MelroRio.Client.Triggers
{
    public class FadeInOutTriggerAction : TriggerAction<VisualElement>
    {
        public uint AnimationLength { get; set; } = 250;
        public bool IsVisible { get; set; }

        protected override void Invoke(VisualElement sender)
        {
            // Stopping running animations keeps an earlier fade from competing with this one.
            sender.CancelAnimations();
            sender.FadeTo(IsVisible ? 0.8 : 0, AnimationLength, Easing.CubicInOut);
        }
    }
}
