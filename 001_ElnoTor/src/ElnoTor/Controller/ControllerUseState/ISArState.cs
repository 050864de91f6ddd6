/*
 * Exposes the current integer state and a setter to change it.
 */
namespace ElnoTor.Controller.ControllerUseState
{
    public interface ISArState
    {
        int CurrectState { get; }

        void SetState(int state);
    }
}
