/*
 * Shows only its first child and grows or shrinks between a collapsed height and that child's
 * measured height. OnMeasure reports the collapsed height, from ResourceData.GetDouble(23), while
 * IsExpanded is false, and the child's own size otherwise. The expand and collapse animations
 * tween HeightRequest between those two heights. LayoutChildren always gives the child its full
 * measured height. Every member reads Children.FirstOrDefault(), so at least one child must be
 * added before any measure or animation runs.
 */
using System.Linq;
using ApiServices;
using Xamarin.Forms;

namespace ClickSnap.Upload.Views
{
    public class GroupLayout : Layout<View>
    {
        public Size OriginalSize { get; set; }

        public bool IsExpanded { get; set; } = false;

        public GroupLayout()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.StartAndExpand;
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // With an unbounded height, the child is not measured and the constraints are returned
            // unchanged.
            if (!double.IsPositiveInfinity(heightConstraint))
            {
                SizeRequest size = Children.FirstOrDefault().Measure(widthConstraint, heightConstraint);

                // When collapsed, the width fills the constraint and the height is fixed, whatever
                // the child requests.
                if (IsExpanded == false)
                    return new SizeRequest(
                        new Size(widthConstraint, ResourceData.GetDouble(23)));
                else
                    return new SizeRequest(new Size(size.Request.Width, size.Request.Height));
            }

            return new SizeRequest(new Size(widthConstraint, heightConstraint));
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            View view = Children.FirstOrDefault();
            var measure = view.Measure(width, height);

            // The child keeps its own requested height rather than the layout's height, so while
            // collapsed it extends past the smaller bounds.
            OriginalSize = new Size(measure.Request.Width, measure.Request.Height);
            Rectangle layoutBound = new Rectangle(x, y, width, OriginalSize.Height);

            LayoutChildIntoBoundingRegion(view, layoutBound);
        }

        public SizeRequest MeasureContent(double width, double height)
        {

            return Children.FirstOrDefault().Measure(width, height);
        }

        protected void OnSizeChanged()
        {
            // Any HeightRequest set just before this call is replaced by this value. Invalidating
            // and forcing layout applies the new size at once.
            HeightRequest = ResourceData.GetDouble(41);
            InvalidateMeasure();
            InvalidateLayout();
            ForceLayout();
        }

        public void ExpandWithoutAnimation()
        {
            var measure = MeasureContent(Width, Height);
            IsExpanded = true;
            HeightRequest = measure.Request.Height;
            OnSizeChanged();
        }

        public Animation ExpandAnimation()
        {
            var measure = MeasureContent(Width, Height);

            // IsExpanded becomes true on the first tick, so OnMeasure switches to the child's size
            // for the rest of the tween.
            return new Animation(
                (d) =>
                {
                    IsExpanded = true;
                    HeightRequest = d;
                }, ResourceData.GetDouble(23), measure.Request.Height, Easing.CubicOut, () =>
                {
                    OnSizeChanged();
                });
        }

        public Animation CollapseAnimation()
        {
            // Starts from the current rendered Height. There is no finish callback, so
            // OnSizeChanged is not called at the end.
            return new Animation(d =>
            {
                // IsExpanded stays true while collapsing, so OnMeasure keeps reporting the child's
                // full size.
                IsExpanded = true;
                HeightRequest = d;

            }, Height, ResourceData.GetDouble(23), Easing.CubicOut);
        }
    }
}
