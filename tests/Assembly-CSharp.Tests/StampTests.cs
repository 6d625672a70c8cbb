using UnityEngine;
using Xunit;

/// <summary>
/// The stamp set of the multiplayer room: the stamps placed in the used slots, saved and read back at the next start.
/// </summary>
public class StampTests
{
    [Fact]
    public void StampsTakenOutAndPutBackAreReadBackInTheirSlotsAndAnEmptySlotStaysEmpty()
    {
        using (var server = new GameServer())
        {
            GameSystem.Boot(server);    // the set starts with stamps 1 to 36 in slots 0 to 35
            var go = new GameObject("StampSetting");
            go.SetActive(false);
            var setting = go.AddComponent<cStampSetting>();
            Game.Set(setting, "m_DragIconObj", new GameObject("DragIcon"));
            Game.Set(setting, "m_RemoveDropRect", new GameObject("Remove").AddComponent<cDrop>());

            // Stamps 4 and 8 are dropped on the remove zone, then put back into their slots 3 and 7, in that order;
            // stamp 11 is dropped on the remove zone and left out.
            Drop(setting, false, 3, -2);
            Drop(setting, false, 7, -2);
            Drop(setting, true, 4, 3);
            Drop(setting, true, 8, 7);
            Drop(setting, false, 10, -2);

            cSystem.MultiPlayMgr.stamp_ids.Clear();
            cSystem.MultiPlayMgr.SetStampIds();
            Assert.Equal(4, cSystem.MultiPlayMgr.stamp_ids[3]);
            Assert.Equal(8, cSystem.MultiPlayMgr.stamp_ids[7]);
            Assert.False(cSystem.MultiPlayMgr.stamp_ids.ContainsKey(10));
            Assert.Equal(12, cSystem.MultiPlayMgr.stamp_ids[11]);
        }
    }

    // The end of a drag, as the drag and drop steps leave it: from the stamp list (a stamp number) or from a used slot.
    static void Drop(cStampSetting setting, bool fromList, int dragged, int dropId)
    {
        Game.Set(setting, "m_DropType", fromList);
        Game.Set(setting, "m_DragStampId", dragged);
        Game.Set(setting, "m_DropId", dropId);
        setting.OnSelectIconDragEnd(null, Vector2.zero);
    }
}
