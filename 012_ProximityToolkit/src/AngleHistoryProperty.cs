using System;
using System.ComponentModel;

namespace ProximityToolkit
{
	#region AngleHistoryProperty Class
	/// <summary>
	/// Maintains a history queue of Angles.
	/// </summary>
	[Description("Maintains a history queue of Angles.")]
	public class AngleHistoryProperty : ISmoothable
	{
		#region Members
		private HistoryProperty<Angle> historyprop = new HistoryProperty<Angle>();
		private bool smooth = false;
		private double[] smoothingfilter = new double[] { 1.0 };
		private Angle smoothvalue;
		#endregion
		#region Public Methods
		/// <summary>
		/// Gets or sets the current property value.
		/// </summary>
		[Description("Gets or sets the current property value.")]
		public Angle Value
		{
			get
			{
				// While smoothing is on, the value cached by the last write or toggle is returned,
				// not the newest raw entry.
				if (smooth)
				{
					return smoothvalue;
				}
				if (historyprop.Count == 0)
				{
					return new Angle();
				}
				else
				{
					return historyprop.Value;
				}
			}
			set
			{
				historyprop.Value = value;
				if (smooth)
				{
					CalculateSmoothValue();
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
				// The smoothed value is recomputed only when smoothing switches from off to on, so
				// the cache is never stale when reading begins.
				if (!smooth)
				{
					if (value)
						CalculateSmoothValue();
				}
				smooth = value;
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
				historyprop.Depth = value;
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
		public Angle this[int index]
		{
			get
			{
				return historyprop[index];
			}
		}
		#endregion
		#region Private Methods
		/// <summary>
		/// Performs necessary calculations to generate the smoothed value.
		/// </summary>
		private void CalculateSmoothValue()
		{
			Angle result = new Angle();
			double sum = 0.0;
			// Weight i applies to the i-th most recent entry; the loop stops at whichever is
			// shorter, the filter or the history.
			for (int i = 0; i < smoothingfilter.Length && i < historyprop.Count; i++)
			{
				sum += smoothingfilter[i];
				result += historyprop.history[historyprop.Count - 1 - i] * smoothingfilter[i];
			}
			// Only the weights actually used are summed. For example, filter {2,1,1} with a
			// history of 1 gives sum 2, so the result is the newest value itself. With an empty
			// history the sum is 0 and the value is a zero angle.
			smoothvalue = sum == 0 ? new Angle() : result / sum;
		}
		/// <summary>
		/// Sets the filter used for smoothing.
		/// </summary>
		[Description("Sets the filter used for smoothing.")]
		public void SetSmoothFilter(double[] filtervector)
		{
			double sum = 0.0;
			foreach (double d in filtervector)
			{
				sum += d;
			}
			// Weights that cancel out, such as {1,-1}, are rejected because they would make the
			// smoothing divide by zero.
			if (sum == 0)
				throw new ArgumentException("Invalid smoothing filter!  The sum of weight values cannot add to 0.");
			// Unlike the Vector3 version, Depth is not raised here, so a filter longer than Depth
			// uses only the stored entries.
			smoothingfilter = filtervector;
		}
		/// <summary>
		/// Gets the difference between the two most recent values.
		/// </summary>
		[Description("Gets the difference between the two most recent values.")]
		public Angle Derivative()
		{
			switch (historyprop.Count)
			{
				case 0:
					return new Angle();
				case 1:
					// With only one sample, the difference is taken from zero, so the sample
					// itself is returned.
					return historyprop[historyprop.Count - 1];
				default:
					return historyprop[historyprop.Count - 1] - historyprop[historyprop.Count - 2];

			}
		}
		#endregion
	}
	#endregion
}
