using Microsoft.Xna.Framework;

namespace SoulEngine.Services
{
    /// <summary>
    /// A ray from v21 to v22 and, after RayTracing, the nearest hit: its position and normal, the
    /// edge hit and the form it belongs to.
    /// </summary>
    public struct SRayTracingInOut
    {
        public Vector2 v21;
        public Vector2 v22;
        public Vector2 v2ColPos;
        public Vector2 v2ColNormal;
        public Vector2 v2LineStart;
        public Vector2 v2LineEnd;
        public IForm pCollisionMesh;
    }
}
