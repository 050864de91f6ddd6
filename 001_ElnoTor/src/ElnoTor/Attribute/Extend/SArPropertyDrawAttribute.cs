/*
 * Empty base attribute shared by the drawing attributes; it holds no data.
 */
using System;

namespace ElnoTor.Attribute.Extend
{
    public class SArPropertyDrawAttribute:System.Attribute
    {
    }
}
