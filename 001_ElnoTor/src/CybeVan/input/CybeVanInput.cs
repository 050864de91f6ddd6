namespace CybeVan.input
{
    /// <summary>
    /// The input types the viewing statistics (CybeVan.statistic) count by: the same pair that
    /// ElnoTor's SArStandInput declares, under this part's name.
    /// </summary>
    public class CybeVanInput
    {
        public enum InputEvent
        {
            Click, Drag, Swipe, Pinch, JoyMove, JoyBtnClick, JoyBtnPressDown, LongPress
        }

        public interface IInputStatistics
        {
            bool IsOpenInput { get; }

            void InputEventHappen(InputEvent inputType);
        }
    }
}
