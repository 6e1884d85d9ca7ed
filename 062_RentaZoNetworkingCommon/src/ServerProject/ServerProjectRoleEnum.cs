/*
 * Project roles as fixed integers, which serialized enum values depend on.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
	public enum ServerProjectRoleEnum
	{
		Translator = 0,
		Terminologist = 1,
		ProjectManager = 2,
		Proofreader = 3,
		ProofreadTerminologist = 4
	}
}
