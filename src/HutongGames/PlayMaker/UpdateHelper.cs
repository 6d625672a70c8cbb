/*
 * Exposes a static SetDirty call for an Fsm; its body is empty.
 */
namespace HutongGames.PlayMaker
{
    public class UpdateHelper
    {
        static public void SetDirty(Fsm fsm)
        {
        }
    }
}
