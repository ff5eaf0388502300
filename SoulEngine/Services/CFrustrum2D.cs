/*
 * Treats the whole viewport as a 2D box from (0,0) to (width,height) and hands collision tests
 * against lines and rounds to CServiceCollision.
 */
using Microsoft.Xna.Framework.Graphics;

namespace SoulEngine.Services {
  public class CFrustrum2D: AShape {
    public CFrustrum2D(GraphicsDevice a_GraphicsDevice) {
      m_GraphicsDevice = a_GraphicsDevice;
    }

    public override void ComputeCollision(IForm a_Form, out ICollision a_Collision) {
      // Stays null when the other form is neither a CLine nor a CRound.
      a_Collision = null;
      if (a_Form is CLine) {
        // CServiceCollision takes the other shape first and this frustum second.
        a_Collision = CServiceCollision.ComputeCollision((CLine)a_Form, this);
      }
        else if (a_Form is CRound) {
        a_Collision = CServiceCollision.ComputeCollision((CRound)a_Form, this);
      }

    }

    public float GetXMax() {
      // Read from the device on each call, so the bounds follow any change to the viewport.
      return m_GraphicsDevice.Viewport.Width;
    }

    public float GetXMin() {
      return 0.0f;
    }

    public float GetYMax() {
      return m_GraphicsDevice.Viewport.Height;
    }

    public float GetYMin() {
      return 0.0f;
    }

    protected GraphicsDevice m_GraphicsDevice;
  }
}
