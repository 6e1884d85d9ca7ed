/*
 * Maps a confidence value to one of a fixed set of green shades through an ascending array of
 * thresholds. The constructor spaces the thresholds evenly from 0 to 1, Init replaces them with
 * points taken from sorted data, and Color returns the shade of the highest threshold the value
 * reaches.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace RentaZo.ReferenceDocuments
{
	public class Quantile
	{
		public Quantile(int size)
		{
			quantile = new float[size];
			for (int i = 0; i < size; i++ )
			{
				// With size 5 the thresholds are 0, 0.25, 0.5, 0.75 and 1.
				quantile[i] = (float)i / (size-1);
			}
		}

		public float this[int index]
		{
			get
			{
				return quantile[index];
			}
			set
			{
				quantile[index] = value;
			}
		}

		public int Size
		{
			get { return quantile.Length; }
		}
		private float[] quantile;

		public Color Color(float confidence)
		{
			for (int i=quantile.Length-1; i>=0; i--)
			{
				if (confidence >= quantile[i])
				{
					return colors[i];
				}
			}
			// A value below every threshold gets the first shade.
			return colors[0];
		}

		public void Init(List<float> data, float min, float max)
		{
			if (data.Count == 0)
			{
				// With no data, the current thresholds stay in place.
				return;
			}

			// The caller's list is sorted in place.
			data.Sort();
			quantile[0] = Math.Min(min, data[0]);
			quantile[quantile.Length - 1] = Math.Max(max, data[data.Count - 1]);
			for (int j = 1; j < Size - 1; j++)
			{
				// With 100 values and Size 5, j = 2 takes data[100 * 2 / 4] = data[50].
				quantile[j] = data[data.Count * j / (Size - 1)];
			}
		}

		// Set colors
		private static Color[] colors = new Color[] 
		{
			System.Drawing.Color.FromArgb(201, 240, 82),
			System.Drawing.Color.FromArgb(185, 232, 75),
			System.Drawing.Color.FromArgb(170, 225, 69),
			System.Drawing.Color.FromArgb(156, 218, 63),
			System.Drawing.Color.FromArgb(139, 210, 57),
			System.Drawing.Color.FromArgb(124, 203, 50),
			System.Drawing.Color.FromArgb(108, 196, 44),
			System.Drawing.Color.FromArgb(82, 183, 33),
			System.Drawing.Color.FromArgb(41, 163, 16),
			System.Drawing.Color.FromArgb(0, 144, 0)
		};		
	}
}
