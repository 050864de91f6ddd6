/*
 * Controller with no members of its own; every hook keeps the empty SArControllerAbstract default.
 */
using UnityEngine;

namespace ElnoTor.Controller
{
    public class SArControllerTest : SArControllerAbstract
    {
    }
}
