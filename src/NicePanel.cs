/*
 * Draws an optional border over a panel's client area, with one style and a choice of which sides
 * receive it. Setting either property stores the value and invalidates the control, and OnPaint
 * reads both on the next paint. Dashed and Dotted are drawn as flat lines on each chosen side, and
 * every other style except None is drawn as a 3D border. Because ResizeRedraw is on, the border is
 * repainted to fit whenever the panel changes size.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;


namespace Bytescout.SpreadsheetTools
{
    /// <summary>
    /// ToolboxItem(true) lets the designer offer this panel in its toolbox.
    /// </summary>
    [ToolboxItem(true)]
    internal class NicePanel : Panel
    {
        /// <summary>
        /// Both fields start at their enum's first member, None and All. This matches the
        /// DefaultValue attributes on the properties, so the designer treats a new panel's values
        /// as unchanged.
        /// </summary>
        private NicePanelBorderStyle extraBorder;
        private NicePanelBorderSides sides;

        [DefaultValue(NicePanelBorderStyle.None)]
        public NicePanelBorderStyle ExtraBorder
        {
            get
            {
                return this.extraBorder;
            }
            set
            {
                this.extraBorder = value;
                // Invalidate queues a repaint, so the new style shows without waiting for some
                // other cause to repaint.
                this.Invalidate();
            }
        }

        [DefaultValue(NicePanelBorderSides.All)]
        public NicePanelBorderSides Sides
        {
            get
            {
                return this.sides;
            }
            set
            {
                this.sides = value;
                // As with ExtraBorder, the repaint lets OnPaint pick up the new choice of sides.
                this.Invalidate();
            }
        }

        public NicePanel()
        {
            // Without ResizeRedraw only the newly exposed area would repaint on resize, so border
            // lines drawn at the old edges would remain.
            this.SetStyle(ControlStyles.ResizeRedraw, true);
        }
        
        protected override void OnPaint(PaintEventArgs e)
        {
            // The base call runs first, so the border is drawn over whatever Paint handlers draw.
            base.OnPaint(e);

            if (this.ExtraBorder == NicePanelBorderStyle.Dotted || this.ExtraBorder == NicePanelBorderStyle.Dashed)
            {
                ButtonBorderStyle dashStyle;
                
                if(this.ExtraBorder == NicePanelBorderStyle.Dashed)
                    dashStyle = ButtonBorderStyle.Dashed;
                else
                    dashStyle = ButtonBorderStyle.Dotted;
                
                // Every side starts as None, and DrawBorder leaves a None side undrawn, so the
                // switch below only has to turn on the chosen sides.
                ButtonBorderStyle topStyle = ButtonBorderStyle.None, leftStyle = ButtonBorderStyle.None, rightStyle = ButtonBorderStyle.None, bottomStyle = ButtonBorderStyle.None;

                switch (this.Sides)
                {
                    case NicePanelBorderSides.All:
                        {
                            topStyle = dashStyle;
                            leftStyle = dashStyle;
                            rightStyle = dashStyle;
                            bottomStyle = dashStyle;
                            break;
                        }
                    case NicePanelBorderSides.Bottom:
                        {
                            bottomStyle = dashStyle;
                            break;
                        }
                    case NicePanelBorderSides.Left:
                        {
                            leftStyle = dashStyle;
                            break;
                        }
                    case NicePanelBorderSides.Right:
                        {
                            rightStyle = dashStyle;
                            break;
                        }
                    case NicePanelBorderSides.Top:
                        {
                            topStyle = dashStyle;
                            break;
                        }
                }

                 
                 // Each side is a one-pixel ControlDarkDark line along the client rectangle. For
                 // example, Sides = Left with Dotted draws only a dotted left edge.
                 ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle,
                SystemColors.ControlDarkDark, 1, leftStyle,
                SystemColors.ControlDarkDark, 1, topStyle,
                SystemColors.ControlDarkDark, 1, rightStyle,
                SystemColors.ControlDarkDark, 1, bottomStyle
            );
            }
            else if ((extraBorder != NicePanelBorderStyle.None))
                {
                    // For the 3D styles, All and any value that is not one of the four single
                    // sides reach the default case and draw on every side.
                    Border3DSide borderSides;
                    switch (sides)
                    {
                        case NicePanelBorderSides.Left:
                            borderSides = Border3DSide.Left;
                            break;
                        case NicePanelBorderSides.Top:
                            borderSides = Border3DSide.Top;
                            break;
                        case NicePanelBorderSides.Right:
                            borderSides = Border3DSide.Right;
                            break;
                        case NicePanelBorderSides.Bottom:
                            borderSides = Border3DSide.Bottom;
                            break;
                        default:
                            borderSides = Border3DSide.All;
                            break;
                    }

                    // Flat has no case of its own and reaches the default, which maps it to
                    // Border3DStyle.Flat.
                    Border3DStyle borderStyle;
                    switch (extraBorder)
                    {
                        case NicePanelBorderStyle.Bump:
                            borderStyle = Border3DStyle.Bump;
                            break;
                        case NicePanelBorderStyle.Etched:
                            borderStyle = Border3DStyle.Etched;
                            break;
                        case NicePanelBorderStyle.Raised:
                            borderStyle = Border3DStyle.Raised;
                            break;
                        case NicePanelBorderStyle.Sunken:
                            borderStyle = Border3DStyle.Sunken;
                            break;
                        default:
                            borderStyle = Border3DStyle.Flat;
                            break;
                    }

                    ControlPaint.DrawBorder3D(e.Graphics, this.ClientRectangle, borderStyle, borderSides);
                }
            }

        /// <summary>
        /// Sides picks either one edge or all four, so a pair such as Top and Bottom cannot be
        /// expressed.
        /// </summary>
        public enum NicePanelBorderSides
        {
            All,
            Left,
            Top,
            Right,
            Bottom
        }

        /// <summary>
        /// None draws nothing, Dashed and Dotted draw thin lines, and the other values map to the
        /// 3D border styles of the same name.
        /// </summary>
        public enum NicePanelBorderStyle
        {
            None,
            Dashed,
            Dotted,
            Bump,
            Etched,
            Flat,
            Raised,
            Sunken
        }
    }
}
