using System;

namespace ProjectorToolkit.Utilities
{
  /// <summary>
  /// Implementation of the 1€ filter (Casiez, Roussel and Vogel, CHI 2012): a lowpass filter
  /// whose cutoff rises with the speed of the signal, so slow moves lose their jitter and fast
  /// ones their lag.
  /// </summary>
  public class OneEuroFilter
  {
    private const double DERIVATIVE_CUTOFF = 1.0;

    private double minCutoff;
    private double beta;
    private bool firstTime = true;
    private LowpassFilter valueFilter = new LowpassFilter();
    private LowpassFilter derivativeFilter = new LowpassFilter();

    public OneEuroFilter(double minCutoff, double beta)
    {
      this.minCutoff = minCutoff;
      this.beta = beta;
    }

    /// <param name="dt">Milliseconds since the last sample.</param>
    public double Filter(double value, double dt)
    {
      // dt is counted in whole milliseconds, so 0 means less than one and counts as one.
      double rate = 1000.0 / Math.Max(dt, 1.0);
      double derivative = firstTime ? 0 : (value - valueFilter.Last()) * rate;
      firstTime = false;

      double filteredDerivative = derivativeFilter.Filter(derivative, Alpha(rate, DERIVATIVE_CUTOFF));
      double cutoff = minCutoff + beta * Math.Abs(filteredDerivative);
      return valueFilter.Filter(value, Alpha(rate, cutoff));
    }

    private static double Alpha(double rate, double cutoff)
    {
      double tau = 1.0 / (2 * Math.PI * cutoff);
      return 1.0 / (1.0 + tau * rate);
    }
  }
}
