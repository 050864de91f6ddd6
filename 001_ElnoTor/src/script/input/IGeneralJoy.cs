namespace script.input {
    /// <summary>
    /// Joystick input held by GeneralInput beside its touch input.
    /// </summary>
    public interface IGeneralJoy {

    }
}
