using System.Collections.Generic;

namespace SoulEngine.Services
{
    //-----------------------------------------------------
    // Name : CCollisionList
    //-----------------------------------------------------
    public class CCollisionList : List<ICollision>
    {
    }
    //-----------------------------------------------------
}
