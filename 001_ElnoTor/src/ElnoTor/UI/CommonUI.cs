namespace ElnoTor.UI.CommonUI
{
    /// <summary>
    /// Marks the framework's common UI (under the SArFramework object): hidden while an app loads,
    /// shown again when its loading screen is over.
    /// </summary>
    public class CommonUI : SArBaseAbstract
    {
    }
}
