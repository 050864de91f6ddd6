namespace script.input {
    /// <summary>
    /// Touch input that can be switched on and off.
    /// </summary>
    public interface IGeneralTouch {

        bool IsEnable { get; set; }

    }
}
