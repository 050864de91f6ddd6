namespace CybeVan.Core.Tool {
    /// <summary>
    /// An object that Cache can hand out again: Reset clears it when it is returned.
    /// </summary>
    public interface IValueReset {
        void Reset();
    }
}
