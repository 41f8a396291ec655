/*
 * Clears keyboard focus from a visual element and the elements beneath it.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace MelroRio.Client.Helpers
{
    public static class VisualElementExtension
    {
        /// <summary>
        /// A null root does nothing, and descendants that are not focused VisualElements are
        /// skipped.
        /// </summary>
        public static void UnfocusElementTree(this VisualElement e)
        {
            if (e is null)
            {
                return;
            }

            foreach (var c in e.GetVisualTreeDescendants())
            {
                var ve = c as VisualElement;

                if (!(ve is null) && ve.IsFocused)
                    ve.Unfocus();
            }
        }
    }
}
