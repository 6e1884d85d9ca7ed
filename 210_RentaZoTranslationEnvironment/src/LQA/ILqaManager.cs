/*
 * Defines a disposable manager that exposes an LQAModel along with the resource-in-project manager
 * members.
 */
using System;
using RentaZo.Common.ResFx._Reconsider_;
using RentaZo.Controls;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.LQA
{
	public interface ILqaManager : IResourceInProjectManager, IDisposable
	{
		LQAModel Model { get; }
	}
}
