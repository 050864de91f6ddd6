/// <summary>
/// Holds one static Lua byte buffer, shared across the program.
/// </summary>
public static class TestProtol
{
    public static LuaInterface.LuaByteBuffer data;
}
