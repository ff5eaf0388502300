/*
 * Stores the shared data of a collision shape: an optional owner, a type word, a collide-with
 * word, a property word and an awake flag. Subclasses supply ComputeCollision, which tests this
 * form against another and outputs a collision result.
 */
namespace SoulEngine.Services {

  public abstract class AForm: IForm {
    //Get/Set part;
    public IOwner GetOwner() {
      return m_Owner;
    }
    public void SetOwner(IOwner a_Owner) {
      m_Owner = a_Owner;
    }
    public void SetFormType(uint a_ui32Value) {
      m_ui32FormType=a_ui32Value;
    }
    public uint GetFormType() {
      return m_ui32FormType;
    }
    public void SetFormCollideWithType(uint a_ui32Value) {
      m_ui32FormCollideWithType = a_ui32Value;
    }
    public uint GetFormcollideWithType() {
      return m_ui32FormCollideWithType;
    }
    public void SetFormProperties(uint a_ui32Value) {
      m_ui32FormProperties = a_ui32Value;
    }
    public uint GetFormPorperties() {
      return m_ui32FormProperties;
    }
    public bool IsAwake() {
      return m_bAwake;
    }
    public void SetAwake(bool a_bVal) {
      m_bAwake = a_bVal;
    }
    public abstract void ComputeCollision(IForm a_Form, out ICollision a_Collision);

    private IOwner m_Owner; // nullable
    /// <summary>
    /// The type and collide-with words both start with all 32 bits set until a setter overwrites
    /// them.
    /// </summary>
    uint m_ui32FormType = 0xFFFFFFFF;
    uint m_ui32FormCollideWithType = 0xFFFFFFFF;
    uint m_ui32FormProperties;
    /// <summary>
    /// A new form starts awake.
    /// </summary>
    bool m_bAwake=true;
  }
}
