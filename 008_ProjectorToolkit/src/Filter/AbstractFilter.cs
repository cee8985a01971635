using System.Windows.Media.Media3D;

namespace ProjectorToolkit.Filter
{
    /// <summary>
    /// Each factory builds a fresh filter so every cursor keeps its own filter state.
    /// </summary>
    public class NoFilterFactory : IFilterFactory
    {
        public AbstractFilter NewFilter()
        {
            return new NoFilter();
        }
    }

    public class ElementJumpingFactory : IFilterFactory
    {
        public AbstractFilter NewFilter()
        {
            return new ElementJumping();
        }
    }

    /// <summary>
    /// The two parameters are stored and handed on unchanged to each new filter.
    /// </summary>
    public class OneEuroFilterFactory : IFilterFactory
    {
        private double minCutoff;
        private double beta;

        public OneEuroFilterFactory(double minCutoff, double beta)
        {
            this.minCutoff = minCutoff;
            this.beta = beta;
        }

        public AbstractFilter NewFilter()
        {
            return new OneEuroFilter(minCutoff, beta);
        }
    }

    public class ConstantGridFilterFactory : IFilterFactory
    {
        private double thresholdDistance;

        public ConstantGridFilterFactory(double thresholdDistance)
        {
            this.thresholdDistance = thresholdDistance;
        }

        public AbstractFilter NewFilter()
        {
            return new ConstantGridFilter(thresholdDistance);
        }
    }

    public class LinearGridFilterFactory : IFilterFactory
    {
        private double linearFactor;

        public LinearGridFilterFactory(double linearFactor)
        {
            this.linearFactor = linearFactor;
        }

        public AbstractFilter NewFilter()
        {
            return new LinearGridFilter(linearFactor);
        }
    }

    /// <summary>
    /// An abstract filter to be subclassed and used in filters.
    /// </summary>
    public abstract class AbstractFilter : IFilter
    {
        // The filtered point
        private Point3D position;
        private Vector3D direction;
        private Vector3D up;

        /// <summary>
        /// Forces filter to recalculate, given new 3D mouse input.
        /// </summary>
        /// <param name="position">The 3D position of the mouse cursor.</param>
        /// <param name="direction">The 3D direction of the mouse cursor.</param>
        /// <param name="up">The 3D up vector of the mouse cursor.</param>
        public abstract void Filter(Point3D position, Vector3D direction, Vector3D up);

        /// <summary>
        /// The mouse 3D position of the cursor as filtered by this object.
        /// </summary>
        public Point3D Position { get { return position; } }

        /// <summary>
        /// The mouse 3D direction of the cursor as filtered by this object.
        /// </summary>
        public Vector3D Direction { get { return direction; } }

        /// <summary>
        /// The filtered up vector of the cursor.
        /// </summary>
        public Vector3D Up { get { return up; } }

        /// <summary>
        /// Method to be called by the child filter to update the input values.
        /// </summary>
        /// <param name="position">Filtered 3D cursor position</param>
        /// <param name="direction">Filtered 3D mouse direction</param>
        /// <param name="up">Filtered 3D up vector</param>
        protected void UpdateFilter(Point3D position, Vector3D direction, Vector3D up)
        {
            this.position = position;
            this.direction = direction;
            this.up = up;
        }
    }

    /// <summary>
    /// Chains two filters: the output of the first is the input of the second.
    /// </summary>
    public class MultiFilter : AbstractFilter
    {
        private AbstractFilter filter1;
        private AbstractFilter filter2;

        /// <summary>
        /// Both filters hold state, so the same instance must not be placed in two chains.
        /// </summary>
        public MultiFilter(AbstractFilter filter1, AbstractFilter filter2)
        {
            this.filter1 = filter1;
            this.filter2 = filter2;
        }

        public override void Filter(Point3D position, Vector3D direction, Vector3D up)
        {
            // Filter the first filter
            filter1.Filter(position, direction, up);

            // Filter the second filter
            filter2.Filter(filter1.Position, filter1.Direction, filter1.Up);

            // Access the last filter to get the latest filtered input
            UpdateFilter(filter2.Position, filter2.Direction, filter2.Up);
        }
    }
}
