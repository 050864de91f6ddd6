/*
 * Declares one entry point that runs a test given the SyroRen context and the calling
 * TestLogicScript.
 */
using UnityEngine;

namespace Assets.Script.ElnoTor.Test
{
    public interface ITestLogicScript
    {
        void runTest(global::ElnoTor.SyroRen syroRen , TestLogicScript testLogicScript);
    }
}
