/*
 * A List of IForm under its own type name; it adds no members.
 */
using Microsoft.Xna.Framework;

namespace SoulEngine.Services
{
    public class CFormList : System.Collections.Generic.List<IForm>
    {

    }
}
