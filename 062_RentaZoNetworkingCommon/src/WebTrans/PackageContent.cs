/*
 * Serializable wrapper that stores the list of PackageDocTaskInfo items passed to its constructor
 * as the same reference.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common.Model;

namespace RentaZo.Networking.Common.WebTrans;

[Serializable]
public class PackageContent
{
	public List<PackageDocTaskInfo> Tasks;

	public PackageContent(List<PackageDocTaskInfo> tasks)
	{
		Tasks = tasks;
	}
}
