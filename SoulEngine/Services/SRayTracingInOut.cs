using Microsoft.Xna.Framework;

namespace SoulEngine.Services
{
    /// <summary>
    /// A ray from v2Start to v2End and, after RayTracing, the nearest hit: its position and normal,
    /// the edge hit and the form it belongs to.
    /// </summary>
    public struct SRayTracingInOut
    {
        public Vector2 v2Start;
        public Vector2 v2End;
        public Vector2 v2ColPos;
        public Vector2 v2ColNormal;
        public Vector2 v2LineStart;
        public Vector2 v2LineEnd;
        public IForm pCollisionMesh;
    }
}
