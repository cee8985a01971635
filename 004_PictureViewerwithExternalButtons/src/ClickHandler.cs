/*
 * Links a controller button to button elements: only ButtonElement targets are accepted, and a
 * release on one calls its Click, which runs the element's OnClick handlers.
 */
using ProjectorToolkit.Elements;
using ProjectorToolkit.Controller;

namespace Picture_Viewer_with_External_Buttons
{
    public class ClickHandler : AbstractHandler
    {
        public ClickHandler(Button button)
            : base(button)
        {
        }

        protected override bool CanHandleElement(AbstractElement element)
        {
            return element is ButtonElement;
        }

        protected override void HandleReleased(AbstractElement controller, AbstractElement target)
        {
            ((ButtonElement)target).Click();
        }
    }
}
