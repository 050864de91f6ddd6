using System;
using System.Collections.Generic;

/// <summary>
/// What ARStart reads from a package's configs.xml: the scene bundle and the image targets.
/// </summary>
public class Package
{
	public String scenePath;
	public Dictionary<String, Target> targets;
}

/// <summary>
/// One image target of a package and the bundle that augments it.
/// </summary>
public class Target
{
	public String targetName;
	public String augmentationPath;
}
