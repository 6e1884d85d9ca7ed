/*
 * Members every engine exposes: a fuzzy-correction flag, a small icon and named string properties.
 */
using System;
using System.Drawing;

namespace RentaZo.MTInterfaces
{
	public interface IEngineCommon : IDisposable
	{
		bool SupportsFuzzyCorrection { get; }
		Image SmallIcon { get; }
		void SetProperty(string name, string value);
	}
}
