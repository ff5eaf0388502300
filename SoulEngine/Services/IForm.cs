namespace SoulEngine.Services
{
    /// <summary>
    /// A collision form: its owner, its type and collide-with masks, whether it is awake, and the
    /// test against another form, which gives null when they do not touch.
    /// </summary>
    public interface IForm
    {
        IOwner GetOwner();
        uint GetFormType();
        uint GetFormcollideWithType();
        bool IsAwake();
        void ComputeCollision(IForm a_Form, out ICollision a_Collision);
    }

    /// <summary>
    /// A 3D bounding volume used as a collision form.
    /// </summary>
    public interface IBounding : IForm
    {
    }

    /// <summary>
    /// What owns a form and is told of the collisions found for it.
    /// </summary>
    public interface IOwner
    {
        void ManageCollision(CCollisionList a_CollisionList, bool a_bDynamic);
    }
}
