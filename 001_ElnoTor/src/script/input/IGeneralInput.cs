namespace script.input {
    /// <summary>
    /// Entry point for input: hands out the touch input.
    /// </summary>
    public interface IGeneralInput {

        IGeneralTouch Touch();

    }
}
