/// <summary>
/// Message types of the native app that ImportMessage handles itself.
/// </summary>
public enum BridgeCode
{
	ScreenDirectionV = 1030001,
	ScreenDirectionHL = 1030002,
	ScreenDirectionHR = 1030003
}
