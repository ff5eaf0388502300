/*
 * Abstract base for shapes that adds no members to AForm.
 */
using SoulEngine.Core;

namespace SoulEngine.Services {
  public abstract class AShape: AForm {
  }
}
