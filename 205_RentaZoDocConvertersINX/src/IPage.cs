/*
 * Page contract with one operation, which takes a story ID and a layer ID.
 */
using RentaZo.CoreStructures;
using System;

namespace RentaZo.DocConverters.INX
{
	internal interface IPage
	{
		void addStoryReference(String ID, String layerID);

	}
}
