/*
 * Parses an incoming JSON message and forwards its integer type, optional platform and optional
 * data to the registered system handler. It also updates the screen direction for the three
 * direction codes.
 */
using Vuforia;
using LitJson;
using CybeVan.Core.Tool;
using UnityEngine;


public class ImportMessage : MonoBehaviour
{

    void recvMsg(string msg)
    {
        CybeVanLogger.LogFormat("get message is {0}", msg);
        JsonData jd = LitJson.JsonMapper.ToObject(msg);
        // The type field must exist and hold an integer, while platform and data are read only
        // when they are present.
        int what = (int)jd["type"];
        if (Assets.scripts.SystemAdapter.SystemHandler != null)
        {
            string platform = null;
            if(jd.Keys.Contains("platform")){
                platform = (string)jd["platform"];
            }

            object data = null;
            if (jd.Keys.Contains("data"))
            {
                data = jd["data"];
            }
            if (Assets.scripts.SystemAdapter.SystemHandler.RevSystemMessage != null)
            {
                // Data is passed both as JsonData and as its re-serialized JSON text, or as two
                // nulls.
                Assets.scripts.SystemAdapter.SystemHandler.RevSystemMessage(what, platform, data, data == null ? null : ((JsonData)data).ToJson());
            }
        }

		// The direction switch runs whether or not a handler is registered, and other codes change
		// nothing here.
		switch((BridgeCode)what)
		{
		case BridgeCode.ScreenDirectionV:
			DirectionManager.Direction = DirectionManager.DirectionType.Vertical;
			break;
		case BridgeCode.ScreenDirectionHL:
			DirectionManager.Direction = DirectionManager.DirectionType.LeftHorizontal;
			break;
		case BridgeCode.ScreenDirectionHR:
			DirectionManager.Direction = DirectionManager.DirectionType.RightHorizontal;
			break;
		default:
			break;
		}
    }

}
