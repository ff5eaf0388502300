/*
 * Contract for one yes-or-no check, Verify, defined by each implementer.
 */
namespace SoulEngine.Game
{
    public interface ITransition
    {

        bool Verify();
    }
}
