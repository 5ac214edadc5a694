/*
 * A 2D point kept in single precision, serialized as XML attributes, with conversion to
 * System.Drawing.PointF, scaling, equality within 0.00001 and a vertical flip used for mirrored
 * output.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;

namespace RALROVO.PIDLinker.Common
{
    [Serializable]
    public class GraphicPoint
    {
        public GraphicPoint()
        {
        }

        public GraphicPoint(float x, float y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Double input is narrowed to float, so precision beyond float is lost.
        /// </summary>
        public GraphicPoint(double x, double y) : this((float) x, (float) y)
        {
        }

        [XmlAttribute] public float X { get; set; }
        [XmlAttribute] public float Y { get; set; }

        /// <summary>
        /// A null point throws NullReferenceException.
        /// </summary>
        public static explicit operator PointF(GraphicPoint obj)
        {
            return new PointF(obj.X, obj.Y);
        }

        /// <summary>
        /// Multiplies in double and narrows back to float; (2,3) times 1.5 gives (3,4.5).
        /// </summary>
        public static GraphicPoint operator *(GraphicPoint a, double b)
        {
            return new GraphicPoint(a.X * b, a.Y * b);
        }


        // Точность
        static float Epsilon = 0.00001f;

        /// <summary>
        /// Надо точные совпадения
        /// </summary>
        public static bool PointsIsEquals(GraphicPoint a, GraphicPoint b)
        {
            // Inclusive per axis: a difference of exactly 0.00001 still counts as equal. A null
            // argument throws.
            return (Math.Abs(a.X - b.X) <= Epsilon &&
                   Math.Abs(a.Y - b.Y) <= Epsilon);
        }

        #region Перенос точек в зеркальное изображение

        private PointF ToInversePointF(float height)
        {
            // Flips Y about the given height: with height 100, (10,30) becomes (10,70).
            return new PointF(X, height - Y);
        }

        /// <summary>
        /// Перевод точки для зеркального отображения
        /// </summary>
        /// <param name="height">Высота этой точки</param>
        public PointF ToInversePointF(double height)
        {
            return ToInversePointF((float)height);
        }

        #endregion

        /// <summary>
        /// Always false, so the IsNull checks in GraphicLine never exclude a point.
        /// </summary>
        public bool IsNull()
        {
            return false;
        }
    }
}
