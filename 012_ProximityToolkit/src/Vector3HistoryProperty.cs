using System;
using System.ComponentModel;
using ProximityToolkit.Visualization;

namespace ProximityToolkit
{
	#region Vector3HistoryProperty Class
	/// <summary>
	/// Maintains a history queue of Vectors.
	/// </summary>
	[Description("Maintains a history queue of Vectors.")]
	public class Vector3HistoryProperty : ISmoothable
	{
		#region Members
		private HistoryProperty<Vector3> historyprop = new HistoryProperty<Vector3>();
		private bool smooth = false;
		private double[] smoothingfilter = new double[] { 1.0 };
		private Vector3 smoothvalue;
		#endregion
		#region Public Methods
		/// <summary>
		/// Gets or sets the current property value.
		/// </summary>
		[Description("Gets or sets the current property value.")]
		public Vector3 Value
		{
			get
			{
				// historyprop serves as the lock for writes, smoothing toggles, depth changes and
				// Apply, so readers never see a half-updated history.
				lock (historyprop)
				{
				if (smooth)
				{
					return smoothvalue;
				}
				if (historyprop.Count == 0)
				{
					return new Vector3();
				}
				else
				{
					return historyprop.Value;
				}
				}
			}
			set
			{
				lock (historyprop)
				{
					historyprop.Value = value;
					if (smooth)
					{
						CalculateSmoothValue();
					}
				}
			}
		}
		/// <summary>
		/// Gets and sets whether the current value is smoothed or raw.
		/// </summary>
		[Description("Gets and sets whether the current value is smoothed or raw.")]
		public bool Smooth
		{
			get
			{
				return smooth;
			}
			set
			{
				lock (historyprop)
				{
					if (!smooth)
					{
						if (value)
							CalculateSmoothValue();
					}
					smooth = value;
				}
			}
		}
		/// <summary>
		/// Gets and sets the desired history depth.  If the current history list is longer than the new depth, the oldest values are thrown out.
		/// </summary>
		[Description("Gets and sets the desired history depth.  If the current history list is longer than the new depth, the oldest values are thrown out.")]
		public int Depth
		{
			get
			{
				return historyprop.Depth;
			}
			set
			{
				lock (historyprop)
				{
					historyprop.Depth = value;
				}
			}
		}
		/// <summary>
		/// Gets the number of history entries stored in this structure.
		/// </summary>
		[Description("Gets the number of history entries stored in this structure.")]
		public int Count
		{
			get
			{
				return historyprop.Count;
			}
		}
		/// <summary>
		/// Gets the property value at a given history index.
		/// </summary>
		[Description("Gets the property value at a given history index.")]
		public Vector3 this[int index]
		{
			get
			{
				lock (historyprop)
				{
					return historyprop[index];
				}
			}
		}
		#endregion
		#region Private Methods
		/// <summary>
		/// Performs necessary calculations to generate the smoothed value.
		/// </summary>
		private void CalculateSmoothValue()
		{
			Vector3 result = new Vector3();
			double sum = 0.0;
			// The newest entry has weight 0. For example, filter {0.5,0.5} over the values 4 and 2
			// gives (4·0.5+2·0.5)/1 = 3.
			for (int i = 0; i < smoothingfilter.Length && i < historyprop.Count; i++)
			{
				sum += smoothingfilter[i];
				result += historyprop.history[historyprop.Count - 1 - i] * smoothingfilter[i];
			}
			// If the history is empty, sum stays 0 and the value is the zero vector, as without
			// smoothing.
			smoothvalue = sum == 0 ? new Vector3() : result / sum;
		}
		/// <summary>
		/// Sets the filter used for smoothing.
		/// </summary>
		public void SetSmoothFilter(double[] filtervector)
		{
			double sum = 0.0;
			foreach (double d in filtervector)
			{
				sum += d;
			}
			if (sum == 0)
				throw new ArgumentException("Invalid smoothing filter!  The sum of weight values cannot add to 0.");
			lock (historyprop)
			{
				smoothingfilter = filtervector;
				// Depth is raised to the filter length so every weight can eventually have a
				// sample; a shorter filter leaves Depth as it is.
				if (filtervector.Length > historyprop.Depth)
					historyprop.Depth = filtervector.Length;
			}
		}
		/// <summary>
		/// Gets the difference between the two most recent values.
		/// </summary>
		public Vector3 Derivative()
		{
			lock (historyprop)
			{
				switch (historyprop.Count)
				{
					case 0:
						return new Vector3();
					case 1:
						return historyprop[historyprop.Count - 1];
					default:
						return historyprop[historyprop.Count - 1] - historyprop[historyprop.Count - 2];

				}
			}
		}
		public void Apply(Matrix trans)
		{
			lock(historyprop)
			{
				// The whole stored history is transformed, so later smoothing and derivatives work
				// in the new frame, and the smoothed value is recomputed in it.
				historyprop.history = trans.Apply(historyprop.history);
				if (smooth)
					CalculateSmoothValue();
			}
		}
		public void Apply(Matrix trans, bool rotation, bool translation)
		{
			lock (historyprop)
			{			
				historyprop.history = trans.Apply(historyprop.history,rotation,translation);
				if (smooth)
					CalculateSmoothValue();
			}
		}
		#endregion
	}
	#endregion
}
