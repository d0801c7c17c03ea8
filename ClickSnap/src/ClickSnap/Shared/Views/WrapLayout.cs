using System;
using Xamarin.Forms;

namespace ClickSnap.Shared.Views
{
    /// <summary>
    /// Lays its children out in a row (or a column), starting a new row when the next child would
    /// not fit; Spacing separates children and rows.
    /// </summary>
    public class WrapLayout : Layout<View>
    {
        public StackOrientation Orientation { get; set; } = StackOrientation.Horizontal;

        public double Spacing { get; set; }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            var size = Arrange(widthConstraint, heightConstraint, false);
            return new SizeRequest(size);
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            Arrange(width, height, true, x, y);
        }

        /// <summary>
        /// Places each visible child after the previous one along the orientation, wrapping when
        /// the line is full; returns the size taken.
        /// </summary>
        private Size Arrange(double width, double height, bool layout, double x = 0, double y = 0)
        {
            var horizontal = Orientation == StackOrientation.Horizontal;
            var limit = horizontal ? width : height;
            double along = 0, across = 0, lineDepth = 0, longest = 0;

            foreach (var child in Children)
            {
                if (!child.IsVisible)
                    continue;

                var request = child.Measure(width, height).Request;
                var length = horizontal ? request.Width : request.Height;
                var depth = horizontal ? request.Height : request.Width;

                if (along > 0 && along + length > limit)
                {
                    across += lineDepth + Spacing;
                    along = 0;
                    lineDepth = 0;
                }

                if (layout)
                {
                    var bounds = horizontal
                        ? new Rectangle(x + along, y + across, length, depth)
                        : new Rectangle(x + across, y + along, depth, length);
                    LayoutChildIntoBoundingRegion(child, bounds);
                }

                along += length + Spacing;
                lineDepth = Math.Max(lineDepth, depth);
                longest = Math.Max(longest, along - Spacing);
            }

            var total = across + lineDepth;
            return horizontal ? new Size(longest, total) : new Size(total, longest);
        }
    }
}
