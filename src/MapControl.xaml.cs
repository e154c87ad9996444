/*
 * Shows one image slice on a zoomable canvas with two depth axis lines, a slice outline and small
 * clickable squares for attached data. Each dependency property's change callback pushes its value
 * into named XAML elements or re-runs the shared layout steps. ResizeCanvas sizes the border,
 * UpdateAxes places the axes, and RemoveAttDataPoints followed by DrawAttDataPoints rebuilds the
 * markers. Scale is a percentage, and each of these steps multiplies by Scale/100; the zoom text
 * box and the slider both feed it. While CanEditConnectors is on, canvas clicks are turned into
 * one-based pixel positions in Xpos and Ypos and raised again as MapMouseDown.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using CoreLibrary;

namespace GroundhogApp {
    /// <summary>
    /// Interaction logic for MapControl.xaml
    /// </summary>
    public partial class MapControl : UserControl {
        #region MapControlProperties

        /// <summary>
        /// A new slice image is copied into sliceImg, and then the axis lengths and border size are
        /// recomputed from its width and height. A null image clears sliceImg, but ResizeCanvas
        /// keeps the last size.
        /// </summary>
        public static readonly DependencyProperty SliceSourceProperty = DependencyProperty.Register("SliceSource", typeof(BitmapImage), typeof(MapControl), new UIPropertyMetadata(null, new PropertyChangedCallback(ImageChangedCallback)));
        private static void ImageChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) { var mapControl = (MapControl)d; mapControl.sliceImg.Source = e.NewValue as BitmapImage; mapControl.UpdateAxes(); mapControl.ResizeCanvas(); }
        public BitmapImage SliceSource { get { return (BitmapImage)GetValue(SliceSourceProperty); } set { SetValue(SliceSourceProperty, value); } }

        #region Show Axes
        /// <summary>
        /// Change callbacks run only when the value actually changes, so setting ShowAxes to its
        /// current value does not re-run UpdateAxes.
        /// </summary>
        public static readonly DependencyProperty ShowAxesProperty = DependencyProperty.Register("ShowAxes", typeof(bool), typeof(MapControl), new FrameworkPropertyMetadata(new PropertyChangedCallback(ShowAxesPropertyChangedCallback)));
        public static void ShowAxesPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((MapControl)d).UpdateAxes(); }
        public bool ShowAxes { get { return (bool)GetValue(ShowAxesProperty); } set { SetValue(ShowAxesProperty, value); } }
        #endregion

        #region Horizontal Axis Color
        /// <summary>
        /// The brush goes straight to the HorizontalAxis line stroke, and a null brush leaves the
        /// line with no stroke.
        /// </summary>
        public static readonly DependencyProperty HorizontalAxisColorProperty = DependencyProperty.Register("HorizontalAxisColor", typeof(Brush), typeof(MapControl), new UIPropertyMetadata(null, new PropertyChangedCallback(HorizontalColorChangedCallback)));
        public static void HorizontalColorChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((MapControl)d).HorizontalAxis.Stroke = e.NewValue as Brush; }
        public Brush HorizontalAxisColor { get { return (Brush)GetValue(HorizontalAxisColorProperty); } set { SetValue(HorizontalAxisColorProperty, value); } }
        #endregion

        #region Vertical Axis Color
        public static readonly DependencyProperty VerticalAxisColorProperty = DependencyProperty.Register("VerticalAxisColor", typeof(Brush), typeof(MapControl), new UIPropertyMetadata(null, new PropertyChangedCallback(VerticalColorChangedCallback)));
        public static void VerticalColorChangedCallback(DependencyObject d,
            DependencyPropertyChangedEventArgs e) {
            ((MapControl)d).VerticalAxis.Stroke = e.NewValue as Brush;
        }
        public Brush VerticalAxisColor {
            get { return (Brush)GetValue(VerticalAxisColorProperty); }
            set { SetValue(VerticalAxisColorProperty, value); }
        }
        #endregion

        #region Attached Data Color
        /// <summary>
        /// Existing markers keep the stroke they were created with, so a change removes and redraws
        /// them. While markers are hidden, nothing is drawn, and the new brush is picked up on the
        /// next draw.
        /// </summary>
        public static readonly DependencyProperty AttachedDataColorProperty = DependencyProperty.Register("AttachedDataColor", typeof(Brush), typeof(MapControl), new UIPropertyMetadata(null, new PropertyChangedCallback(AttachedDataColorChangedCallback)));
        public static void AttachedDataColorChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) { var mapcontrol = (MapControl)d; if (mapcontrol.ShowAttachedData) { mapcontrol.RemoveAttDataPoints(); mapcontrol.DrawAttDataPoints(); } }
        public Brush AttachedDataColor { get { return (Brush)GetValue(AttachedDataColorProperty); } set { SetValue(AttachedDataColorProperty, value); } }
        #endregion

        #region Attached Data Highlight Color
        /// <summary>
        /// The highlight brush is read only when the pointer enters a marker, but markers are still
        /// rebuilt on change, as with AttachedDataColor.
        /// </summary>
        public static readonly DependencyProperty AttachedDataHighlightColorProperty = DependencyProperty.Register("AttachedDataHighlightColor", typeof(Brush), typeof(MapControl), new UIPropertyMetadata(null, new PropertyChangedCallback(AttachedDataHighlightColorChangedCallback)));
        public static void AttachedDataHighlightColorChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) { var mapcontrol = (MapControl)d; if (mapcontrol.ShowAttachedData) { mapcontrol.RemoveAttDataPoints(); mapcontrol.DrawAttDataPoints(); } }
        public Brush AttachedDataHighlightColor { get { return (Brush)GetValue(AttachedDataHighlightColorProperty); } set { SetValue(AttachedDataHighlightColorProperty, value); } }
        #endregion

        #region Show Attached Data
        /// <summary>
        /// Turning this on draws markers from DataList and turning it off removes them; the color
        /// and list callbacks check this flag before redrawing.
        /// </summary>
        public static readonly DependencyProperty ShowAttachedDataProperty = DependencyProperty.Register("ShowAttachedData", typeof(bool), typeof(MapControl), new FrameworkPropertyMetadata(new PropertyChangedCallback(ShowAttachedDataPropertyChangedCallback)));
        public static void ShowAttachedDataPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) { var mapcontrol = (MapControl)d; if (mapcontrol.ShowAttachedData) { mapcontrol.DrawAttDataPoints(); } else { mapcontrol.RemoveAttDataPoints(); } }
        public bool ShowAttachedData { get { return (bool)GetValue(ShowAttachedDataProperty); } set { SetValue(ShowAttachedDataProperty, value); } }
        #endregion

        #region Slice Color
        /// <summary>
        /// One brush colors both the slice outline stroke and the ColoredRectangle fill, so the two
        /// always match.
        /// </summary>
        public static readonly DependencyProperty SliceColorProperty = DependencyProperty.Register("SliceColor", typeof(Brush), typeof(MapControl), new UIPropertyMetadata(null, new PropertyChangedCallback(SliceColorChangedCallback)));
        public static void SliceColorChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) { var mapControl = (MapControl)d; mapControl.SliceAxis.Stroke = e.NewValue as Brush; mapControl.ColoredRectangle.Fill = e.NewValue as Brush; }
        public Brush SliceColor { get { return (Brush)GetValue(SliceColorProperty); } set { SetValue(SliceColorProperty, value); } }
        #endregion

        #region Slice Name
        public static readonly DependencyProperty SliceNameProperty = DependencyProperty.Register("SliceName", typeof(string), typeof(MapControl), new UIPropertyMetadata(null, new PropertyChangedCallback(SliceNameChangedCallback)));
        public static void SliceNameChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((MapControl)d).TextName.Text = e.NewValue as string; }
        public string SliceName { get { return (string)GetValue(SliceNameProperty); } set { SetValue(SliceNameProperty, value); } }
        #endregion

        #region Horizontal Depth
        /// <summary>
        /// Depths are one-based: UpdateAxes puts the horizontal line at (HorizontalDepth - 1)
        /// scaled, so depth 1 lies on the top edge.
        /// </summary>
        public static readonly DependencyProperty HorizontalDepthProperty = DependencyProperty.Register("HorizontalDepth", typeof(int), typeof(MapControl), new FrameworkPropertyMetadata(new PropertyChangedCallback(HorizontalDepthChangedCallback)));
        public static void HorizontalDepthChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((MapControl)d).UpdateAxes(); }
        public int HorizontalDepth { get { return (int)GetValue(HorizontalDepthProperty); } set { SetValue(HorizontalDepthProperty, value); } }
        #endregion

        #region Vertical Depth
        public static readonly DependencyProperty VerticalDepthProperty = DependencyProperty.Register("VerticalDepth", typeof(int), typeof(MapControl), new FrameworkPropertyMetadata(new PropertyChangedCallback(VerticalDepthChangedCallback)));
        public static void VerticalDepthChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((MapControl)d).UpdateAxes(); }
        public int VerticalDepth { get { return (int)GetValue(VerticalDepthProperty); } set { SetValue(VerticalDepthProperty, value); } }
        #endregion

        #region Can Edit Connectors
        /// <summary>
        /// Canv_MouseDown is attached only while this is true. Because callbacks fire only on real
        /// changes, the handler is never attached twice. With the default false, canvas clicks
        /// raise nothing.
        /// </summary>
        public static readonly DependencyProperty CanEditConnectorsProperty = DependencyProperty.Register("CanEditConnectors", typeof(bool), typeof(MapControl), new FrameworkPropertyMetadata(new PropertyChangedCallback(CanEditConnectorsPropertyChanged)));
        public static void CanEditConnectorsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { var mapcontrol = (MapControl)d; if (mapcontrol.CanEditConnectors) { mapcontrol.Canv.MouseDown += mapcontrol.Canv_MouseDown; } else { mapcontrol.Canv.MouseDown -= mapcontrol.Canv_MouseDown; } }
        public bool CanEditConnectors { get { return (bool)GetValue(CanEditConnectorsProperty); } set { SetValue(CanEditConnectorsProperty, value); } }
        #endregion

        #region Scale
        /// <summary>
        /// The steps run in this order: resize the border, drop all markers even when hidden so
        /// none stay at the old scale, re-place the axes, and then redraw markers if they are
        /// shown.
        /// </summary>
        public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register("Scale", typeof(double), typeof(MapControl), new FrameworkPropertyMetadata(new PropertyChangedCallback(ScalePropertyChangedCallback)));
        public static void ScalePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) { var mapcontrol = (MapControl)d; mapcontrol.ResizeCanvas(); mapcontrol.RemoveAttDataPoints(); mapcontrol.UpdateAxes(); if (mapcontrol.ShowAttachedData) { mapcontrol.DrawAttDataPoints(); } }
        public double Scale { get { return (double)GetValue(ScaleProperty); } set { SetValue(ScaleProperty, value); } }

        /// <summary>
        /// Sizes the border to the image times the Scale percent; for example, a 200-wide image at
        /// Scale 150 gets width 300. Without an image, the size is left as it was.
        /// </summary>
        public void ResizeCanvas() {
            if (SliceSource == null) { return; }
            this.SliceBorder.Width = Scale / 100.0f * SliceSource.Width; this.SliceBorder.Height = Scale / 100.0f * SliceSource.Height;
        }
        #endregion

        #region Data List
        /// <summary>
        /// The callback fires only when a different list object is assigned, so adding to or
        /// removing from the same list does not redraw the markers.
        /// </summary>
        public static readonly DependencyProperty DataListProperty = DependencyProperty.Register("DataList", typeof(List<AttachedData>), typeof(MapControl), new UIPropertyMetadata(null, new PropertyChangedCallback(DataListChangedCallback)));
        public static void DataListChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) { var mapcontrol = (MapControl)d; if (mapcontrol.ShowAttachedData == false) { return; } mapcontrol.RemoveAttDataPoints(); mapcontrol.DrawAttDataPoints(); }
        public List<AttachedData> DataList { get { return (List<AttachedData>)GetValue(DataListProperty); } set { SetValue(DataListProperty, value); } }

        #endregion
        #endregion

        /// <summary>
        /// Raised from canvas clicks only while CanEditConnectors is on; Xpos and Ypos already hold
        /// the clicked position when handlers run.
        /// </summary>
        public event MouseButtonEventHandler MapMouseDown;

        /// <summary>
        /// Raised for a marker click only while CanEditConnectors is off; the sender is the marker
        /// Rectangle, whose Uid holds the data name.
        /// </summary>
        public event MouseButtonEventHandler DataPointMouseDown;

        private void DataPoint_MouseDown(object sender, MouseButtonEventArgs e) { if (CanEditConnectors) { return; } if (DataPointMouseDown != null) { DataPointMouseDown(sender, e); } }

        /// <summary>
        /// One-based horizontal pixel of the last canvas click in unscaled image units, written by
        /// Canv_MouseDown; Ypos is its vertical counterpart.
        /// </summary>
        public double Xpos { get; set; }

        public double Ypos { get; set; }

        /// <summary>
        /// Switches the marker stroke to the highlight brush while the pointer is over it;
        /// MouseLeave restores AttachedDataColor.
        /// </summary>
        private void DataPoint_MouseEnter(object sender, MouseEventArgs e) { (sender as Rectangle).Stroke = AttachedDataHighlightColor; }

        private void DataPoint_MouseLeave(object sender, MouseEventArgs e) { (sender as Rectangle).Stroke = AttachedDataColor; }

        public enum Axis { X, Y, Z }

        /// <summary>
        /// Chooses which coordinate of an attachment point sets the marker's left offset. As a
        /// plain property, changing it redraws nothing until the markers are rebuilt, and both axes
        /// default to X.
        /// </summary>
        public Axis HorizAxis { get; set; }

        public Axis VerticAxis { get; set; }

        /// <summary>
        /// Setting Scale here moves it off the default 0, so its callback runs once; with no image
        /// yet, ResizeCanvas returns early.
        /// </summary>
        public MapControl() { InitializeComponent(); this.Scale = 100; }

        private void Canv_MouseDown(object sender, MouseButtonEventArgs e) {
            var point = Mouse.GetPosition(Canv);
            // Converts canvas pixels back to image pixels and makes them one-based: at Scale 200,
            // a click at X 9.5 gives 4.75, which is truncated to 4 and then becomes 5.
            Xpos = (int)((point.X) / (Scale / 100)) + 1;
            Ypos = (int)((point.Y) / (Scale / 100)) + 1;
            if (MapMouseDown != null) { MapMouseDown(sender, e); }
        }

        private void ZoomBox_TextChanged(object sender, RoutedEventArgs e) {
            // TextChanged can fire while InitializeComponent is still building the named elements,
            // so nothing runs until the control is initialized.
            if (!IsInitialized) { return; }
            // Parsing as uint rejects signs, decimals and non-numbers, and zero is refused too, so
            // Scale is set from here only to a positive whole percent.
            if (uint.TryParse(ZoomBox.Text.Trim(), out uint scale) && scale > 0) {
                ZoomBox.Style = (Style)this.FindResource("DefaultTextBox"); ZoomBox.ToolTip = null;
                // The slider holds log10(scale/100), so it runs from 10% to 1000%. For example,
                // 1000 gives 1. Moving the slider writes the text back, which reparses and sets
                // Scale again. Its handler is detached here, so the typed text is kept as it is.
                ZoomSlider.ValueChanged -= ZoomSlider_ValueChanged;
                ZoomSlider.Value = System.Math.Log(scale / 100.0) / System.Math.Log(10.0); Scale = scale;
                ZoomSlider.ValueChanged += ZoomSlider_ValueChanged;
            } else {
                // Invalid text changes only the box style and tooltip; Scale and the slider keep
                // their last valid values.
                ZoomBox.Style = (Style)this.FindResource("ErrorTextBox"); ZoomBox.ToolTip = "Integrals above 0";
            }
        }

        private void ZoomSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            // This reverses the text handler: a slider value of 0.5 gives 10^0.5 ≈ 3.162, which is
            // written as 316 after truncation, and that text change then sets Scale.
            var scale = System.Math.Pow(10.0, ZoomSlider.Value);
            ZoomBox.Text = ((int)(scale * 100.0d)).ToString();
        }

        private void UpdateAxes() {
            if (ShowAxes) {
                HorizontalAxis.Visibility = Visibility.Visible;
                VerticalAxis.Visibility = Visibility.Visible;
                SliceAxis.Visibility = Visibility.Visible;
            } else {
                HorizontalAxis.Visibility = Visibility.Hidden;
                VerticalAxis.Visibility = Visibility.Hidden;
                SliceAxis.Visibility = Visibility.Hidden;
            }
            // Line positions are recomputed even while hidden, so they are right as soon as the
            // axes are shown. For example, HorizontalDepth 5 at Scale 200 puts the horizontal line
            // at Y = 8.
            HorizontalAxis.Y1 = Scale / 100.0f * (HorizontalDepth - 1);
            HorizontalAxis.Y2 = Scale / 100.0f * (HorizontalDepth - 1);
            VerticalAxis.X1 = Scale / 100.0f * (VerticalDepth - 1);
            VerticalAxis.X2 = Scale / 100.0f * (VerticalDepth - 1);
            // Without an image, the line lengths and the slice outline size keep their previous
            // values.
            if (SliceSource != null) {
                SliceAxis.Width = Scale / 100.0f * SliceSource.Width;
                SliceAxis.Height = Scale / 100.0f * SliceSource.Height;
                HorizontalAxis.X2 = Scale / 100.0f * SliceSource.Width;
                VerticalAxis.Y2 = Scale / 100.0f * SliceSource.Height;
            }
        }

        private void RemoveAttDataPoints() {
            // The Rectangle list is copied first because Children cannot be changed while it is
            // being enumerated. Only rectangles tagged AttData are removed, and other rectangles
            // on the canvas stay.
            var list = Canv.Children.OfType<Rectangle>().ToList();
            foreach (var rect in list) { if ("AttData".Equals(rect.Tag)) { Canv.Children.Remove(rect); } }
        }

        private void DrawAttDataPoints() {
            // Markers are appended without clearing, so callers remove the existing ones first to
            // avoid duplicates.
            if (DataList == null) { return; }
            foreach (var item in DataList) {
                float i = 0, j = 0;
                // Items without attachment points are skipped, and only the first point of each
                // item is drawn.
                if (item.AttachmentPoints.Count == 0) { continue; }
                var vec = item.AttachmentPoints[0];
                // The horizontal axis coordinate becomes the left offset j and the vertical one
                // the top offset i. For example, Scale 200, HorizAxis X, VerticAxis Z and point
                // (10, 3, 7) give j = 20 and i = 14.
                switch (HorizAxis) {
                    case Axis.X:
                        j = (float)(Scale / 100.0) * vec.X;
                        break;
                    case Axis.Y:
                        j = (float)(Scale / 100.0) * vec.Y;
                        break;
                    case Axis.Z:
                        j = (float)(Scale / 100.0) * vec.Z;
                        break;
                }
                switch (VerticAxis) {
                    case Axis.X:
                        i = (float)(Scale / 100.0) * vec.X;
                        break;
                    case Axis.Y:
                        i = (float)(Scale / 100.0) * vec.Y;
                        break;
                    case Axis.Z:
                        i = (float)(Scale / 100.0) * vec.Z;
                        break;
                }
                // DrawPoint sends its first parameter to Canvas.Top and its second to Canvas.Left,
                // matching i as vertical and j as horizontal.
                DrawPoint(i, j, item.DataName);
            }
        }

        /// <summary>
        /// Adds one 5 by 5 marker centred on the point, so Top and Left are offset by half its
        /// size. RemoveAttDataPoints looks for the AttData tag, and the Uid carries the data name
        /// to click handlers.
        /// </summary>
        private void DrawPoint(float x, float y, string id) {
            var dataPoint = new Rectangle();
            dataPoint.StrokeThickness = 2;
            dataPoint.Stroke = AttachedDataColor;
            dataPoint.Width = 5;
            dataPoint.Height = 5;
            dataPoint.Tag = "AttData";
            dataPoint.Fill = Brushes.Black;
            dataPoint.MouseEnter += DataPoint_MouseEnter;
            dataPoint.MouseLeave += DataPoint_MouseLeave;
            dataPoint.Uid = id;
            dataPoint.MouseDown += DataPoint_MouseDown;
            Canv.Children.Add(dataPoint);
            // Z-index 1 lifts markers above canvas children left at the default 0, so they stay
            // clickable.
            Panel.SetZIndex(dataPoint, 1);
            Canvas.SetTop(dataPoint, x - (dataPoint.Width / 2));
            Canvas.SetLeft(dataPoint, y - (dataPoint.Height / 2));
        }
    }
}
