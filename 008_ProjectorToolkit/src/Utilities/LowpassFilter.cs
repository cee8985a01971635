/*
 * Smooths a stream of values by exponential averaging. Each output is alpha times the new input
 * plus (1 - alpha) times the previous output, and the first input passes through unchanged.
 */
namespace ProjectorToolkit.Utilities
{
  /// <summary>
  /// Implementation of a lowpass filter
  /// </summary>
  public class LowpassFilter
  {
    protected bool firstTime;
    protected double hatXPrev;

    public LowpassFilter()
    {
      this.firstTime = true;
    }

    public double Last()
    {
      return hatXPrev; 
    }

    public double Filter(double x, double alpha)
    {
      double hatX;
      if (firstTime)
      {
        this.firstTime = false;
        hatX = x;
      }
      else
        hatX = alpha * x + (1 - alpha) * hatXPrev;
      this.hatXPrev = hatX;
      return hatX;
    }
  }
}
