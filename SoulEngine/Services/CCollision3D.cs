/*
 * Holds a pair of 3D bounding forms behind ICollision; ComputeCollisionParameters always returns
 * null, so no 3D depth or normal is produced here.
 */
using Microsoft.Xna.Framework;

namespace SoulEngine.Services
{
    public class CCollisionParameters3D : CCollisionParameters
    {
        public Vector3  m_v3Normal;
    }

    public class CCollision3D : ICollision
	{
		protected IBounding m_BoundingFirst;
		protected IBounding m_BoundingSecond;
		protected float m_fInterpenetration;


		public IForm GetFormFirst()
		{
			return m_BoundingFirst;
		}

		public IForm GetFormSecond()
		{
			return m_BoundingSecond;
		}

		public void SetForms(IForm a_FormFirst, IForm a_FormSecond)
		{
            // A form that is not an IBounding makes the cast throw InvalidCastException.
            m_BoundingFirst = (IBounding)a_FormFirst;
            m_BoundingSecond = (IBounding)a_FormSecond;
		}

		public void ComputeCollisionParameters(out CCollisionParameters a_CollisionParameters)
		{
			a_CollisionParameters = null;
		}
	};
}
