/*
 * A movable axis-aligned rectangle with position, width, height and a move vector. It hands
 * collision tests against other rectangles and rounds to CServiceCollision.
 */
using Microsoft.Xna.Framework;

namespace SoulEngine.Services {
  public class CRectangle: AShape {
    public override void ComputeCollision(IForm a_Form, out ICollision a_Collision) {
      // Stays null for any other kind of form.
      a_Collision = null;
      if (a_Form is CRectangle) {
        // This rectangle is always passed first, ahead of the other shape.
        a_Collision = CServiceCollision.ComputeCollision(this, (CRectangle)a_Form);
      }
        else if (a_Form is CRound) {
        a_Collision = CServiceCollision.ComputeCollision(this, (CRound)a_Form);
      }

    }

    public Vector2 GetPosition() {
      return m_v2Position;
    }
    public float GetHeight() {
      return m_fHeight;
    }
    public float GetWidth() {
      return m_fWidth;
    }

    public void SetPosition(Vector2 a_v2Position) {
      m_v2Position = a_v2Position;
    }
    public void SetHeight(float a_fHeight) {
      m_fHeight = a_fHeight;
    }
    public void SetWidth(float a_fWidth) {
      m_fWidth = a_fWidth;
    }

    public Vector2 GetMove() {
      return m_v2Move;
    }
    public void SetMove(Vector2 a_v2Move) {
      m_v2Move = a_v2Move;
    }


    /// <summary>
    /// The fields are public, so callers can change them directly without going through the
    /// setters.
    /// </summary>
    public Vector2 m_v2Position=Vector2.Zero;
    public Vector2 m_v2Move=Vector2.Zero;
    /// <summary>
    /// A new rectangle is 1 wide and 2 high at the origin, and it does not move.
    /// </summary>
    public float m_fHeight=2;
    public float m_fWidth=1;
  }
}
