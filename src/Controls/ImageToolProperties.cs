/*
 * Holds the settings of the image drawing tools and keeps each one across sessions. The
 * constructor reads every value back from the software settings, and each setter pushes a change
 * the same way: it compares with the stored value, stores the new one, announces the property name
 * through GlobalChange, writes it to the settings and saves at once. The read-only Is/Has flags
 * are derived from the current tool, fill type and border type. The Editable attributes refer to
 * those flags and to other properties by their name strings, which decides when a setting is
 * offered. The GetEditor methods give the current tool's image key and language text.
 */
using System;
using System.Text;
using Common = Drarevex.Common;
using Core = Drarevex.Core;

namespace DalraNia.Controls
{
    /// <summary>
    /// Properties marked Editable are the ones exposed for editing; the class also supplies an
    /// image, a name and a preview method for the tool.
    /// </summary>
    class ImageToolProperties : Drarevex.Common.CustomValues.IEditableObject
    {

        // :::::::::::: Construction ::::::::::::::: //
        public ImageToolProperties()
        {
            // Restore the last entered values when this is instanced.
            try
            {
                // If the stored text no longer matches an enum name, Enum.Parse throws, the empty
                // catch swallows it and the field keeps its initializer (Paint here).
                MyCurrentTool = (Common.CustomValues.ImageTools)Enum.Parse(typeof(Common.CustomValues.ImageTools), Core.SoftwareSettings.GetString("ImageTool", Common.CustomValues.ImageTools.Paint.ToString()));
            } catch { }
            try
            {
                // With no stored value the default is DrawBox; the DrawPoly initializer of MyShape
                // only survives when the stored text fails to parse.
                MyShape = (Common.CustomValues.ImageCuts)Enum.Parse(typeof(Common.CustomValues.ImageCuts), Core.SoftwareSettings.GetString("ImageToolShape", Common.CustomValues.ImageCuts.DrawBox.ToString()));
            } catch { }
            // The constructor writes to the fields, not the properties, so restoring values raises
            // no GlobalChange and causes no save.
            MyClose = Core.SoftwareSettings.GetBoolean("ImageToolClose", false);
            MyRotate = Core.SoftwareSettings.GetBoolean("ImageToolRotate", true);
            MyColor = Core.SoftwareSettings.GetColor("ImageToolColor", Core.Utilities.IconColors.Blue);
            MyBorderColor = Core.SoftwareSettings.GetColor("ImageToolBorderColor", Core.Utilities.IconColors.DarkBlue);
            MyGradientColor = Core.SoftwareSettings.GetColor("ImageToolGradientColor", Core.Utilities.IconColors.LightBlue);
            try
            {
                MyFillType = (Common.Animation.FillTypes)Enum.Parse(typeof(Common.Animation.FillTypes), Core.SoftwareSettings.GetString("ImageToolFillType", Common.Animation.FillTypes.None.ToString()));
            } catch { }
            try
            {
                // MyBorderType has no initializer, so if parsing fails it keeps the enum's default
                // value rather than Solid.
                MyBorderType = (Core.BorderTypes)Enum.Parse(typeof(Core.BorderTypes), Core.SoftwareSettings.GetString("ImageToolBorderType", Core.BorderTypes.Solid.ToString()));
            } catch { }
            MyBorderWidth = Core.SoftwareSettings.GetInteger("ImageToolBorderWidth", 1);
            MyWidth = Core.SoftwareSettings.GetInteger("ImageToolWidth", 20);
            MyGradientAngle = new Common.CustomValues.Degrees(Core.SoftwareSettings.GetDouble("ImageToolGradientAngle", 0));
            MyGradientCenterX = new Common.CustomValues.Easing(Core.SoftwareSettings.GetDouble("ImageToolGradientCenterX", 0));
            MyGradientCenterY = new Common.CustomValues.Easing(Core.SoftwareSettings.GetDouble("ImageToolGradientCenterY", 0));
            // Opacity, tolerance and density are stored as plain integers and wrapped back into
            // Percent here; the setters write them with an int cast, so both sides must stay
            // integer.
            MyOpacity = new Common.CustomValues.Percent(Core.SoftwareSettings.GetInteger("ImageToolOpacity", 100));
            MyTolerance = new Common.CustomValues.Percent(Core.SoftwareSettings.GetInteger("ImageToolTolerance", 25));
            MyDensity = new Common.CustomValues.Percent(Core.SoftwareSettings.GetInteger("ImageToolDensity", 100));
            // Taper is read with GetDouble and passed to an Easing.
            MyTaper = new Common.CustomValues.Easing(Core.SoftwareSettings.GetDouble("ImageToolTaper", 0));
        }

        // :::::::::::: Helper variables :::::::::::::: //
        public string ToolStringCode
        {
            // Builds one string from the tool and the settings that change its look, with no
            // separators between the parts. Opacity, tolerance, density, taper, fill type, shape,
            // close and rotate are not part of it, so changing only those leaves the code the
            // same.
            get { return CurrentTool.ToString() +
                Core.Tools.FromColor(Color) + Core.Tools.FromColor(BorderColor) +
                Core.Tools.FromColor(GradientColor) + BorderType.ToString() +
                BorderWidth.ToString() + GradientAngle.ToString() +
                GradientCenterX.ToString() + GradientCenterY.ToString() + Width.ToString(); 
                
            }
        }

        /// <summary>
        /// Initial value only; the constructor overwrites it from the settings.
        /// </summary>
        private Common.CustomValues.ImageTools MyCurrentTool = Common.CustomValues.ImageTools.Paint;
        public Common.CustomValues.ImageTools CurrentTool 
        { 
            get { return MyCurrentTool; } 
            // This setter has no equality check, unlike the other setters, so assigning the same
            // tool still raises the change and saves the settings again.
            set
            {
                MyCurrentTool = value;
                // Signal to Everything else that a new tool selectds
                Core.GlobalChange.ChangeValue(this, "CurrentTool");
                // We need to store values that have been entered.
                Core.SoftwareSettings.SetString("ImageTool", value.ToString());
                Core.SoftwareSettings.Save();
            }
        }

        public bool IsFill
        {
            get { 
                  // True for the four shape tools (line, rectangle, ellipse, pencil); FillType,
                  // the gradient settings and Close require it by name.
                  return (MyCurrentTool == Common.CustomValues.ImageTools.Draw || 
                          MyCurrentTool == Common.CustomValues.ImageTools.Rectangle || 
                          MyCurrentTool == Common.CustomValues.ImageTools.Ellipse ||
                          MyCurrentTool == Common.CustomValues.ImageTools.Pencil);
                } 
        }

        public bool IsDrawing
        {
            get
            {
                // Same four shape tools as IsFill; BorderType and BorderWidth require this flag,
                // and GradientColor requires it together with IsGradientFill.
                return (MyCurrentTool == Common.CustomValues.ImageTools.Draw ||
                        MyCurrentTool == Common.CustomValues.ImageTools.Rectangle ||
                        MyCurrentTool == Common.CustomValues.ImageTools.Ellipse ||
                        MyCurrentTool == Common.CustomValues.ImageTools.Pencil);
            }
        }

        public bool IsDrawingOrDrop
        {
            // BorderColor is offered for the line tool and the dropper at all times, and for
            // rectangle, ellipse and pencil only when a border is drawn. For example, Ellipse
            // with BorderType None gives false; with Solid it gives true.
            get { return (MyCurrentTool == Common.CustomValues.ImageTools.Draw ||
                          MyCurrentTool == Common.CustomValues.ImageTools.DropperColor ||
                          (MyBorderType != Drarevex.Core.BorderTypes.None && (MyCurrentTool == Common.CustomValues.ImageTools.Rectangle || MyCurrentTool == Common.CustomValues.ImageTools.Ellipse || MyCurrentTool == Common.CustomValues.ImageTools.Pencil))); }
        }

        public bool IsDrawingOrDropOrFill
        {
            // Decides when Color is offered: always for brush, flood fill and dropper, and for the
            // four shape tools only when FillType is not None. For example, Rectangle with
            // FillType None gives false; with Gradient it gives true.
            get {return (MyCurrentTool == Common.CustomValues.ImageTools.Paint ||
                         MyCurrentTool == Common.CustomValues.ImageTools.FloodFill ||
                         MyCurrentTool == Common.CustomValues.ImageTools.DropperColor ||
                        (MyFillType != Common.Animation.FillTypes.None && (MyCurrentTool == Common.CustomValues.ImageTools.Draw || MyCurrentTool == Common.CustomValues.ImageTools.Rectangle || MyCurrentTool == Common.CustomValues.ImageTools.Ellipse || MyCurrentTool == Common.CustomValues.ImageTools.Pencil))); }
        }


        public bool IsCut
        {
            // The crop and cutout tools are the ones that use Shape.
            get { return MyCurrentTool == Common.CustomValues.ImageTools.Crop || MyCurrentTool == Common.CustomValues.ImageTools.Cutout; }
        }

        private Common.CustomValues.ImageCuts MyShape = Common.CustomValues.ImageCuts.DrawPoly;
        /// <summary>
        /// Requires lists boolean properties of this class by name, so renaming one of them means
        /// updating these strings.
        /// </summary>
        [Drarevex.Common.CustomValues.Editable(Requires = new string[] { "IsCut" }, Help = "~ShapeHelp")]
        public Common.CustomValues.ImageCuts Shape
        {
            get { return MyShape; }
            // Each setter follows the same order: skip when unchanged, store, announce the
            // property name, persist, save; a new setting should follow it and use its own
            // settings key.
            set { if (MyShape != value) { MyShape = value; Core.GlobalChange.ChangeValue(this, "Shape"); Core.SoftwareSettings.SetString("ImageToolShape", value.ToString()); Core.SoftwareSettings.Save(); } }
        }


        private Common.Animation.FillTypes MyFillType = Common.Animation.FillTypes.None;
        [Drarevex.Common.CustomValues.Editable(Requires = new string[] { "IsFill" }, Help = "~FillTypeHelp")]
        public Common.Animation.FillTypes FillType
        {
            get { return MyFillType; }
            set { if(MyFillType != value) { MyFillType = value; Core.GlobalChange.ChangeValue(this, "FillType"); Core.SoftwareSettings.SetString("ImageToolFillType", value.ToString()); Core.SoftwareSettings.Save(); } }
        }

        private Common.CustomValues.Degrees MyGradientAngle = new Common.CustomValues.Degrees(0);
        /// <summary>
        /// RequiresValue pairs a property name with a value; here the angle applies only while
        /// FillType is Gradient.
        /// </summary>
        [Drarevex.Common.CustomValues.Editable(Requires = new string[] { "IsFill" }, RequiresValue = new string[] { "FillType", "Gradient" }, Help = "~GradientAngleHelp")]
        public Common.CustomValues.Degrees GradientAngle
        {
            get { return MyGradientAngle; }
            set { if (MyGradientAngle != value) { MyGradientAngle = value; Core.GlobalChange.ChangeValue(this, "GradientAngle"); Core.SoftwareSettings.SetDouble("ImageToolGradientAngle", value.Value); Core.SoftwareSettings.Save(); } }
        }

        private Common.CustomValues.Easing MyGradientCenterX = new Common.CustomValues.Easing(0);
        /// <summary>
        /// The centre offsets are limited to -50 to 50 and apply only to the radial gradient.
        /// </summary>
        [Drarevex.Common.CustomValues.Editable(Requires = new string[] { "IsFill" }, Min=-50, Max=50, RequiresValue = new string[] { "FillType", "RadialGradient" }, Help = "~GradientCenterXHelp")]
        public Common.CustomValues.Easing GradientCenterX
        {
            get { return MyGradientCenterX; }
            set { if (MyGradientCenterX != value) { MyGradientCenterX = value; Core.GlobalChange.ChangeValue(this, "GradientCenterX"); Core.SoftwareSettings.SetDouble("ImageToolGradientCenterX", value.Value); Core.SoftwareSettings.Save(); } }
        }

        private Common.CustomValues.Easing MyGradientCenterY = new Common.CustomValues.Easing(0);
        [Drarevex.Common.CustomValues.Editable(Requires = new string[] {"IsFill"}, Min = -50, Max = 50, RequiresValue = new string[] { "FillType", "RadialGradient" }, Help = "~GradientCenterYHelp")]
        public Common.CustomValues.Easing GradientCenterY
        {
            get { return MyGradientCenterY; }
            set { if (MyGradientCenterY != value) { MyGradientCenterY = value; Core.GlobalChange.ChangeValue(this, "GradientCenterY"); Core.SoftwareSettings.SetDouble("ImageToolGradientCenterY", value.Value); Core.SoftwareSettings.Save(); } }
        }

        
        private Core.HCColor MyColor = Core.Utilities.IconColors.Blue;
        /// <summary>
        /// AllowAlpha lets the colour carry transparency.
        /// </summary>
        [Drarevex.Common.CustomValues.Editable(Requires = new string[] { "IsDrawingOrDropOrFill" }, AllowAlpha = true, Help = "~ColorHelp")]
        public Core.HCColor Color
        {
            get { return MyColor; }
            set { if (MyColor != value) { MyColor = value; Core.GlobalChange.ChangeValue(this, "Color"); Core.SoftwareSettings.SetColor("ImageToolColor", value); Core.SoftwareSettings.Save(); } }
        }

        public bool IsGradientFill
        {
            // Covers both linear and radial gradients; GradientColor is offered only when this and
            // IsDrawing both hold.
            get { return this.FillType == Common.Animation.FillTypes.Gradient || this.FillType == Common.Animation.FillTypes.RadialGradient; }
        }

        private Core.HCColor MyGradientColor = Core.Utilities.IconColors.LightBlue;
        [Drarevex.Common.CustomValues.Editable(AllowAlpha = true, Requires = new string[] {"IsDrawing", "IsGradientFill"}, Help = "~GradientColorHelp")]
        public Core.HCColor GradientColor
        {
            get { return MyGradientColor; }
            set { if (MyGradientColor != value) { MyGradientColor = value; Core.GlobalChange.ChangeValue(this, "GradientColor"); Core.SoftwareSettings.SetColor("ImageToolGradientColor", value); Core.SoftwareSettings.Save(); } }
        }

        private Core.BorderTypes MyBorderType;
        [Drarevex.Common.CustomValues.Editable(Requires = new string[] { "IsDrawing" }, Help = "~BorderTypeHelp")]
        public Core.BorderTypes BorderType
        {
            get { return MyBorderType; }
            set { if (MyBorderType != value) { MyBorderType = value; Core.GlobalChange.ChangeValue(this, "BorderType"); Core.SoftwareSettings.SetString("ImageToolBorderType", value.ToString()); Core.SoftwareSettings.Save(); } }
        }

        private Core.HCColor MyBorderColor = Core.Utilities.IconColors.DarkBlue;
        [Drarevex.Common.CustomValues.Editable(Requires = new string[] { "IsDrawingOrDrop" }, AllowAlpha = true, Help = "~BorderColorHelp")]
        public Core.HCColor BorderColor
        {
            get { return MyBorderColor; }
            set { if (MyBorderColor != value) { MyBorderColor = value; Core.GlobalChange.ChangeValue(this, "BorderColor"); Core.SoftwareSettings.SetColor("ImageToolBorderColor", value); Core.SoftwareSettings.Save(); } }
        }

        private int MyBorderWidth = 1;
        /// <summary>
        /// The "!None" value means the width is offered only while BorderType is something other
        /// than None.
        /// </summary>
        [Drarevex.Common.CustomValues.Editable(Requires = new string[] { "IsDrawing" }, Min = 0, Max = 100, RequiresValue = new string[] { "BorderType", "!None" }, Help = "~BorderWidthHelp")]
        public int BorderWidth
        {
            get { return MyBorderWidth; }
            set { if (MyBorderWidth != value) { MyBorderWidth = value; Core.GlobalChange.ChangeValue(this, "BorderWidth"); Core.SoftwareSettings.SetInteger("ImageToolBorderWidth", value); Core.SoftwareSettings.Save(); } }
        }

        private Drarevex.Common.CustomValues.Percent MyOpacity = new Drarevex.Common.CustomValues.Percent(100);
        /// <summary>
        /// Opacity is tied to the Erase tool only, with a range of 1 to 100, so an eraser can never
        /// be fully transparent.
        /// </summary>
        [Drarevex.Common.CustomValues.Editable(Min = 1, Max = 100, RequiresValue = new string[] {"CurrentTool","Erase"}, Help = "~OpacityHelp")]
        public Drarevex.Common.CustomValues.Percent Opacity
        {
            get { return MyOpacity; }
            set { if (MyOpacity != value) { MyOpacity = value; Core.GlobalChange.ChangeValue(this, "Opacity"); Core.SoftwareSettings.SetInteger("ImageToolOpacity", (int)value); Core.SoftwareSettings.Save(); } }
        }

        private Drarevex.Common.CustomValues.Percent MyTolerance = new Drarevex.Common.CustomValues.Percent(25);
        /// <summary>
        /// Tolerance is held in a Percent but is edited as a plain 0 to 255 number (IsPercent is
        /// false) and used only by flood fill.
        /// </summary>
        [Drarevex.Common.CustomValues.Editable(Min = 0, Max = 255, IsPercent=false, RequiresValue = new string[] { "CurrentTool", "FloodFill" }, Help = "~ToleranceHelp")]
        public Drarevex.Common.CustomValues.Percent Tolerance
        {
            get { return MyTolerance; }
            set { if (MyTolerance != value) { MyTolerance = value; Core.GlobalChange.ChangeValue(this, "Tolerance"); Core.SoftwareSettings.SetInteger("ImageToolTolerance", (int)value); Core.SoftwareSettings.Save(); } }
        }

        private bool MyClose = false;
        [Drarevex.Common.CustomValues.Editable(Requires = new string[] { "IsFill" }, Help = "~CloseShapeHelp")]
        public bool Close
        {
            get { return MyClose;}
            set { if (MyClose != value) { MyClose = value; Core.GlobalChange.ChangeValue(this, "Close"); Core.SoftwareSettings.SetBoolean("ImageToolClose", value); Core.SoftwareSettings.Save(); } }
        }

        public bool HasWidth
        { get { return this.CurrentTool == Common.CustomValues.ImageTools.Erase || this.CurrentTool == Common.CustomValues.ImageTools.Paint; } }

        private int MyWidth = 20;
        [Drarevex.Common.CustomValues.Editable(Min = 1, Max = 100, Requires = new string[] { "HasWidth" }, Help = "~ImageToolWidthHelp")]
        public int Width
        {
            get { return MyWidth; }
            set { if (MyWidth != value) { MyWidth = value; Core.GlobalChange.ChangeValue(this, "Width"); Core.SoftwareSettings.SetInteger("ImageToolWidth", value); Core.SoftwareSettings.Save(); } }
        }

        private Drarevex.Common.CustomValues.Percent MyDensity = new Drarevex.Common.CustomValues.Percent(100);
        /// <summary>
        /// Density, Taper and RotateWithBrush are offered only while the paint brush is the current
        /// tool.
        /// </summary>
        [Drarevex.Common.CustomValues.Editable(Min = 0, Max = 100, IsPercent=true, RequiresValue = new string[] { "CurrentTool", "Paint" }, Help = "~DensityHelp")]
        public Drarevex.Common.CustomValues.Percent Density
        {
            get { return MyDensity; }
            set { if (MyDensity != value) { MyDensity = value; Core.GlobalChange.ChangeValue(this, "Density"); Core.SoftwareSettings.SetInteger("ImageToolDensity", (int)value); Core.SoftwareSettings.Save(); } }
        }

        private Drarevex.Common.CustomValues.Easing MyTaper = new Drarevex.Common.CustomValues.Easing(0);
        [Drarevex.Common.CustomValues.Editable(Min = -100, Max = 100, IsPercent=true, RequiresValue = new string[] {"CurrentTool", "Paint"}, Help = "~TaperHelp")]
        public Drarevex.Common.CustomValues.Easing Taper
        {
            get { return MyTaper; }
            set { if (MyTaper != value) { MyTaper = value; Core.GlobalChange.ChangeValue(this, "Taper"); Core.SoftwareSettings.SetDouble("ImageToolTaper", (double)value); Core.SoftwareSettings.Save(); } }
        }

        private bool MyRotate = true;
        [Drarevex.Common.CustomValues.Editable(RequiresValue = new string[] { "CurrentTool", "Paint" }, Help = "~RotateWithBrushHelp")]
        public bool RotateWithBrush
        {
            get { return MyRotate; }
            // The change is announced as "Rotate", not as the property name RotateWithBrush, so
            // listeners must check for that string.
            set { if (MyRotate != value) { MyRotate = value; Core.GlobalChange.ChangeValue(this, "Rotate"); Core.SoftwareSettings.SetBoolean("ImageToolRotate", value); Core.SoftwareSettings.Save(); } }
        }

        public string GetEditorImage()
        {
            // Only three tools have an image key that differs from their enum name; every other
            // tool falls back to its name, for example Paint gives "Paint".
            switch (MyCurrentTool)
            {
                case Common.CustomValues.ImageTools.DropperColor: return "Dropper";

                case Common.CustomValues.ImageTools.Rectangle: return "Rectangle";
                case Common.CustomValues.ImageTools.Ellipse: return "Circle";
                
                case Common.CustomValues.ImageTools.Erase: return "Eraser";
            }
            return MyCurrentTool.ToString();
        }
        public Core.Languages.LangText GetEditorName()
        {
            // The tool's enum name with a tilde prefix is the language key, the same form used by
            // the Help texts and the menu captions.
            return new Core.Languages.LangText("~" + MyCurrentTool.ToString());
        }
        public double GetEditorImageRatio()
        {
            // Tool images are square, so the width-to-height ratio is 1.
            return 1;
        }
        public void RenderPreview(Core.HCGraphics Canvas, Core.HCRectangle Box, string Name, string ScriptId, Core.HCBrush TextBrush, object State)
        {
        }
    }
}
