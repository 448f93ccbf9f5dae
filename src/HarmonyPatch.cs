/*
 * Two Harmony postfixes keep the page grid in step with the game. One points remembered items at a
 * stack's new item after a take. The other starts the hotbar load step after the inventory has
 * loaded its save data.
 */
using HarmonyLib;
using Oc;
using Oc.Item;
using Oc.Item.UI;
using Oc.Skills;
using UnityEngine;
namespace AddPageHotbar
{
    [HarmonyPatch]
    public class PatchOcItemStack
    {

        [HarmonyPatch(typeof(OcItemStack), nameof(OcItemStack.DoTake))]
        public static void DoTake(int takeCount, OcItemStack other, bool anim, OcItem ____item)
        {
            // The grid does not exist until InitData has run, so takes before that are ignored.
            if (AddPageHotbarInputObjectHelper.instance == null) return;
            
            for (int i = 0; i < AddPageHotbarInputObjectHelper.instance.assignHotkeyDataList.GetLength(0); i++)
            {
                for (int j = 0; j < AddPageHotbarInputObjectHelper.instance.assignHotkeyDataList.GetLength(1); j++)
                {
                    AssignHotKeyData itemStackData = AddPageHotbarInputObjectHelper.instance.assignHotkeyDataList[i, j];

                    if (itemStackData == null)
                    {
                        continue;
                    }
                    if (itemStackData.item == other.item)
                    {
                        itemStackData.item = ____item;
                    }
                }
            }
        }



    }

    [HarmonyPatch]
    public class PatchOcItemUI_InventoryMng
    {
        [HarmonyPatch(typeof(OcItemUI_InventoryMng), nameof(OcItemUI_InventoryMng.LoadSaveData))]
        public static void LoadSaveData()
        {
            //ロード時にに発生したもので一番最後に発生するものをフックして
            //その処理の後に自作ロード処理をやれば必ずhotkeyAssignにアイテムが入っているため、それを使って処理可能
            Patch_OcItemUI_HotkeyMng.LoadCompleted();

        }

    }

}
