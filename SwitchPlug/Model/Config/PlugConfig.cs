namespace SwitchPlug.Model.Config
{
    /// <summary>
    /// The plug-in's config as the host sends it; the lowercase names are its JSON fields.
    /// </summary>
    public class PlugConfig
    {
        public BasicConfig basic { get; set; }
        public AppearnceConfig appearnce { get; set; }
        public TipViewSetting tipView { get; set; }
        /// <summary>
        /// The controller bar's saved position.
        /// </summary>
        public WindowPosition controller { get; set; }
        /// <summary>
        /// The carousel window's saved position; null until the window is first moved.
        /// </summary>
        public WindowPosition window { get; set; }
    }

    public class BasicConfig
    {
        /// <summary>
        /// Seconds between automatic switches; zero or less turns them off.
        /// </summary>
        public int switchTime { get; set; }
        /// <summary>
        /// "loop", "loop2" … "loop5" or anything else for "next"; see AutoSwitchSupport.
        /// </summary>
        public string switchType { get; set; }
        /// <summary>
        /// "click" switches to the next word on a click; otherwise a click plays the word.
        /// </summary>
        public string switchEvent { get; set; }
        public bool autoPlay { get; set; }
        public string windowLayer { get; set; }
        public bool mousePenetration { get; set; }
        public bool showController { get; set; }
        public bool avoidCover { get; set; }
        public string flowLayout { get; set; }
        /// <summary>
        /// Each "show", "hide", "mouseEnter" or "delay" (shown delayShowTime seconds after a switch).
        /// </summary>
        public string wordVisible { get; set; }
        public string symbolVisible { get; set; }
        public string translateVisible { get; set; }
        public int delayShowTime { get; set; }
    }

    public class AppearnceConfig
    {
        public BoxSize boxSize { get; set; }
        public string backgroundImage { get; set; }
        public string backgroundColor { get; set; }
        public double radius { get; set; }
        public int opacity { get; set; }
        public InsetRect padding { get; set; }
        /// <summary>
        /// "left", "center" or "right".
        /// </summary>
        public string textAlign { get; set; }
        public string alignType { get; set; }
        public double fontSize { get; set; }
        public CarouselTextStyle wordTextStyle { get; set; }
        public CarouselTextStyle symbolTextStyle { get; set; }
        public CarouselTextStyle translateTextStyle { get; set; }
        public bool enableShadow { get; set; }
        public string borderColor { get; set; }
        public double borderWidth { get; set; }
    }

    public class BoxSize
    {
        public double width { get; set; }
        public double height { get; set; }
    }

    public class InsetRect
    {
        public double left { get; set; }
        public double top { get; set; }
        public double right { get; set; }
        public double bottom { get; set; }
    }

    public class CarouselTextStyle
    {
        public string textColor { get; set; }
        public double textSize { get; set; }
        public bool fontBold { get; set; }
        public string fontFamily { get; set; }
        public string shadowColor { get; set; }
    }

    public class WindowPosition
    {
        public double x { get; set; }
        public double y { get; set; }
    }

    public class TipViewSetting
    {
        public string showPosition { get; set; }
        public string backColor { get; set; }
        public string textColor { get; set; }
        public string highColor { get; set; }
        public double fontSize { get; set; }
        public bool fontBold { get; set; }
        public double radius { get; set; }
        public bool showResName { get; set; }
        public double maxWidth { get; set; }
        public InsetRect padding { get; set; }
    }
}
