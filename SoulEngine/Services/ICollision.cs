namespace SoulEngine.Services
{
    /// <summary>
    /// A contact between two forms, whose depth and normal are computed on demand.
    /// </summary>
    public interface ICollision
    {
        IForm GetFormFirst();
        IForm GetFormSecond();
        void SetForms(IForm a_FormFirst, IForm a_FormSecond);
        void ComputeCollisionParameters(out CCollisionParameters a_CollisionParameters);
    }
}
