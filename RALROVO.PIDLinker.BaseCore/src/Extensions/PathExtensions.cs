#if DotNet6
using RALROVO.PIDLinker.API.Extensions;
#endif
using RALROVO.PIDLinker.Common.Interfaces;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RALROVO.PIDLinker.BaseCore.Extensions
{
    public static class PathExtensions
    {
        /// <summary>
        /// A point is considered to be zero if the distance to the actual zero is below this value.
        /// </summary>
        private const float TOLERANCE = 0.00001f;

        public static Point GetStartPoint(this Path path)
        {
            return ((PathGeometry)path.Data).Figures.First().StartPoint;
        }

        public static Point GetEndPoint(this Path path)
        {
            PathFigure figure = ((PathGeometry)path.Data).Figures.Last();
            PathSegment segment = figure.Segments.Last();
            if (segment is LineSegment lineSegment)
            {
                return lineSegment.Point;
            }
            if (segment is ArcSegment arcSegment)
            {
                return arcSegment.Point;
            }
            throw new Exception("There is an error on getting Path End Point");
        }


        public static void Move(this Path path, Point delta)
        {
            foreach (var figure in ((PathGeometry)path.Data).Figures)
            {
                figure.StartPoint = new Point(figure.StartPoint.X + delta.X, figure.StartPoint.Y + delta.Y);
                foreach (var segment in figure.Segments)
                {
                    if (segment is LineSegment lineSegment)
                    {
                        lineSegment.Point = new Point(lineSegment.Point.X + delta.X, lineSegment.Point.Y + delta.Y);
                    }
                    else if (segment is ArcSegment arcSegment)
                    {
                        arcSegment.Point = new Point(arcSegment.Point.X + delta.X, arcSegment.Point.Y + delta.Y);
                    }
                }
            }
        }

        /// <summary>
        /// 比较两个Path对象通过SP_ID是否一致
        /// </summary>
        /// <param name="path1"></param>
        /// <param name="path2"></param>
        /// <returns></returns>
        public static bool IsPathIdTheSame(this Path path1, Path path2)
        {
            if (!(path1.Tag is IGraphicObjectWithSP_ID path1Tag))
            {
                return false;
            }

            if (!(path2.Tag is IGraphicObjectWithSP_ID path2Tag))
            {
                return false;
            }

            if (string.IsNullOrEmpty(path1Tag.SP_ID) || string.IsNullOrEmpty(path2Tag.SP_ID) || path1Tag.SP_ID != path2Tag.SP_ID)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 通过判断图形细节是否一致判断两对象是否相同
        /// </summary>
        /// <param name="path1"></param>
        /// <param name="path2"></param>
        /// <returns></returns>
        public static bool IsPathGraphicTheSame(this Path path1, Path path2)
        {
            try
            {
                // 判断虚线图样
                if (path1.StrokeDashArray.Count != path2.StrokeDashArray.Count)
                {
                    return false;
                }

                for (int i = 0; i < path1.StrokeDashArray.Count; i++)
                {
                    if (Math.Abs(path1.StrokeDashArray[i] - path2.StrokeDashArray[i]) > TOLERANCE)
                    {
                        return false;
                    }
                }

                // 判断Data属性相同
                var path1Data = (PathGeometry)path1.Data;
                var path2Data = (PathGeometry)path2.Data;
                if (path1Data == null && path2Data == null)
                {
                    return true;
                }

                if (path1Data == null)
                {
                    return false;
                }

                if (path2Data == null)
                {
                    return false;
                }

                if (path1Data.Figures.Count != path2Data.Figures.Count)
                {
                    return false;
                }

                foreach (var path1Figure in path1Data.Figures)
                {
                    if (!path2Data.IsPathGeomContainsFigure(path1Figure))
                    {
                        return false;
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        private static bool IsPathGeomContainsFigure(this PathGeometry geometry, PathFigure figure)
        {
            var figuresWithSameStartPoint = geometry.Figures.Where(x => x.StartPoint.IsPointEquals(figure.StartPoint)).ToList();
            if (!figuresWithSameStartPoint.Any())
            {
                return false;
            }

            var figureLineSegments = figure.Segments.OfType<LineSegment>().ToList();
            var figureArcSegments = figure.Segments.OfType<ArcSegment>().ToList();

            foreach (var figure1 in figuresWithSameStartPoint)
            {
                var isFigure1Matches = true;
                if (figure1.Segments.Count != figure.Segments.Count)
                {
                    continue;
                }

                foreach (var pathfigure1Segment in figure1.Segments)
                {
                    if (pathfigure1Segment is LineSegment l1Seg)
                    {
                        if (!figureLineSegments.Any())
                        {
                            isFigure1Matches = false;
                            break;
                        }

                        if (!figureLineSegments.Any(x => x.Point.IsPointEquals(l1Seg.Point)))
                        {
                            isFigure1Matches = false;
                            break;
                        }
                    }

                    if (pathfigure1Segment is ArcSegment a1Seg)
                    {
                        if (!figureArcSegments.Any())
                        {
                            isFigure1Matches = false;
                            break;
                        }

                        if (!figureArcSegments.Any(x =>
                                x.Point.IsPointEquals(a1Seg.Point) &&
                                x.IsLargeArc == a1Seg.IsLargeArc &&
                                Math.Abs(x.RotationAngle - a1Seg.RotationAngle) < TOLERANCE &&
                                x.SweepDirection == a1Seg.SweepDirection &&
                                Math.Abs(x.Size.Width - a1Seg.Size.Width)<TOLERANCE &&
                                Math.Abs(x.Size.Height - a1Seg.Size.Height)<TOLERANCE))
                        {
                            isFigure1Matches = false;
                            break;
                        }
                    }
                }

                if (isFigure1Matches)
                {
                    return true;
                }
            }

            return false;
        }

        private static bool IsPointEquals(this Point p1, Point p2)
        {
            return Math.Abs(p1.X - p2.X) < TOLERANCE && Math.Abs(p1.Y - p2.Y) < TOLERANCE;
        }

        public static void SetPathColor(this Path path, Brush brush)
        {
            path.Stroke = brush;
            if (path.Tag is IGraphicObjectWithSP_ID tag)
                tag.Stroke = brush;
            if (path.Fill != null)
            {
                path.Fill = brush;
            }
        }

        /// <summary>
        /// 克隆路径对象
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static Path Clone(this Path path)
        {
            var objectClone = new Path
            {
                Stroke = path.Stroke,
                StrokeThickness = path.StrokeThickness,
                Fill = path.Fill,
                Tag = path.Tag
            };

            if (path.StrokeDashArray != null)
            {
                objectClone.StrokeDashArray = new DoubleCollection();
                foreach (var item in path.StrokeDashArray)
                {
                    objectClone.StrokeDashArray.Add(item);
                }
            }

            var dataClone = path.Data as PathGeometry;
            if (dataClone == null)
            {
                return null;
            }

            objectClone.Data = dataClone.Clone();

            return objectClone;
        }
    }
}
