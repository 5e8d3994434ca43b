/*
 * Draws a flat push button with a bevelled edge into a bitmap held by an inner PictureBox that
 * fills the control. Resizing keeps the PictureBox and bitmap at the control's size. Mouse down
 * and up repaint the bevel inverted and normal, and a click on the PictureBox is raised as this
 * control's Click.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dataset.CommonLib {
    public class Tcl_SpeedButton : Control {
        private Image _ButtonImage = null;
        private PictureBox _Button;

        #region Events
        /// <summary>
        /// Raised only from the inner PictureBox's click, with this control as sender and empty
        /// arguments.
        /// </summary>
        public event EventHandler Click;
        #endregion Events

        public Tcl_SpeedButton()
            : base() {
            Height = 24;
            Width = 24;
            TabStop = false;
            _Button = new PictureBox();
            ReCreateButtonBitmap();
            _Button.Click += new EventHandler(evButtonClick); ;
            _Button.MouseDown += new MouseEventHandler(evMouseDown);
            _Button.MouseUp += new MouseEventHandler(evMouseUp);
            this.Resize += new EventHandler(evControlResize);
            Controls.Add(_Button);
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (_Button.Image != null) _Button.Image.Dispose();
                _Button.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Setting the image repaints the button at once in the raised state.
        /// </summary>
        public Image ButtonImage { get { return _ButtonImage; } set { _ButtonImage = value; RenderButton(false); } }

        /// <summary>
        /// Declared with new, so it takes effect only when set through a Tcl_SpeedButton reference.
        /// Disabling also hides the PictureBox and with it the drawn button.
        /// </summary>
        public new bool Enabled {
            get { return base.Enabled; }
            set {
                base.Enabled = value;
                _Button.Visible = value;
                RenderButton(false);
            }
        }

        private void evControlResize(object sender, EventArgs e) {
            if (sender == this) {
                _Button.Height = Height;
                _Button.Width = Width;
                ReCreateButtonBitmap();
            }
        }

        private void evMouseUp(object sender, MouseEventArgs e) {
            if (sender == _Button) {
                RenderButton(false);
            }
        }

        private void evMouseDown(object sender, MouseEventArgs e) {
            if (sender == _Button) {
                RenderButton(true);
            }
        }

        private void evButtonClick(object sender, EventArgs e) {
            if (sender == _Button) {
                if (Click != null) Click(this, EventArgs.Empty);
            }
        }

        private void ReCreateButtonBitmap() {
            // A new bitmap is made only when none exists or its size no longer matches the
            // control. At zero width or height the image stays null and RenderButton draws
            // nothing.
            if (_Button.Image == null || _Button.Image.Height != Height || _Button.Image.Width != Width) {
                if (_Button.Image != null) _Button.Image.Dispose();
                _Button.Image = null;
                if (Height > 0 && Width > 0) {
                    _Button.Image = new Bitmap(Width, Height);
                    RenderButton(false);
                }
            }
        }

        private void RenderButton(bool Down) {
            if (_Button.Image != null) {
                Pen DarkPen = new Pen(Color.Gray);
                Pen LightPen = new Pen(Color.Black);
                Color BackColor = Color.Silver;
                Graphics g = Graphics.FromImage(_Button.Image);
                // Pressing swaps the pens, so the top-left edges turn black and the bottom-right
                // edges gray, which gives the sunken look.
                if (Down) {
                    Pen T = DarkPen;
                    DarkPen = LightPen;
                    LightPen = T;
                }
                using (SolidBrush B = new SolidBrush(BackColor))
                    g.FillRectangle(B, 0, 0, Width, Height);
                g.DrawLine(DarkPen, 0, 0, Width - 1, 0);
                g.DrawLine(DarkPen, 0, 0, 0, Height - 1);
                if (ButtonImage != null) {
                    // The image fills the area inside a one-pixel border, so a 24 by 24 button
                    // draws it into 22 by 22 at (1,1). Bitmaps go through
                    // cl_Graphics.DrawTransparentImage, which treats the colour of their top-left
                    // pixel as transparent.
                    Rectangle dest = new Rectangle(1, 1, Width - 2, Height - 2);
                    Rectangle src = new Rectangle(0, 0, ButtonImage.Width, ButtonImage.Height);
                    if (ButtonImage is Bitmap) {
                        cl_Graphics.DrawTransparentImage((Bitmap)ButtonImage, _Button.Image, dest);
                    }
                    else {
                        g.DrawImage(ButtonImage, dest, src, GraphicsUnit.Pixel);
                    }

                }
                g.DrawLine(LightPen, Width - 1, 1, Width - 1, Height - 1);
                g.DrawLine(LightPen, 1, Height - 1, Width - 1, Height - 1);
                g.Dispose();
                DarkPen.Dispose();
                LightPen.Dispose();
            }
            this._Button.Refresh();
        }

    }
}
