/*
 * Builds a page-indicator panel beside the hotkey bar and hooks its helper into saving.
 * LoadCompleted creates the panel and helper, and registers a save callback that stores the
 * helper's data under saveDataKey. It then lays out one dimmed image per page in a three-column
 * grid and starts the helper. TryUseCanceler returns false while the helper's page-control flag is
 * set.
 */
using BepInEx;
using HarmonyLib;
using Oc;
using Oc.Item.UI;
using UnityEngine;
using UnityEngine.UI;

namespace AddPageHotbar
{
    [HarmonyPatch(typeof(OcItemUI_HotkeyMng))]
    public class Patch_OcItemUI_HotkeyMng
    {
        /// <summary>
        /// keyID is not read, so every hotkey slot gets the same answer from the static flag.
        /// </summary>
        public static bool TryUseCanceler(int keyID)
        {
            return !AddPageHotbarInputObjectHelper.pageControlKeyPressed;
        }

        public static void LoadCompleted()
        {
            
            GameObject inputObject = new GameObject("ExSlotMenu");
            inputObject.transform.SetParent(OcItemUI_HotkeyMng.Inst.transform.parent);
            AddPageHotbarInputObjectHelper inputObjectHelper = inputObject.AddComponent<AddPageHotbarInputObjectHelper>();

            // Plain assignment, not +=, so a later LoadCompleted replaces the callback and only
            // the newest helper is saved.
            Patch_OcPlCharacterManager.saveHooker = () =>
            {
                AddPageHotbarInputObjectHelper.Mod_AddPageHotbarItemStackListSaveData saveData = inputObjectHelper.ConvertToSaveData();

                OcSaveManager.Inst.Save(AddPageHotbar.saveDataKey, saveData);

            };

            // Cell 9 serves only as a template for the indicator sprite and size.
            OcItemUI_Cell_Hotkey cellHotkey = OcItemUI_HotkeyMng.Inst.hotkeyList.GetCellHotkey(9);

            inputObject.transform.position = OcItemUI_HotkeyMng.Inst.transform.position;
            // Offsets the panel right by the bar's width plus 280 units.
            inputObject.transform.localPosition += new Vector3(OcItemUI_HotkeyMng.Inst.transform.GetComponent<RectTransform>().sizeDelta.x + 280, 0, 0);

            inputObject.AddComponent<RectTransform>();

            var fitter = inputObject.AddComponent<ContentSizeFitter>();

            fitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;

            Image imageRect = null;
            GameObject gameObject = null;
            Vector2 imageSize = new Vector2();
            LayoutElement layoutElement = null;
            for (int i = 0; i < AddPageHotbar.PAGE_MAX; i++)
            {
                gameObject = new GameObject("AddHotbarInfo_" + i);
                gameObject.transform.SetParent(inputObject.transform);

                // Each indicator is a third of the hotkey image, so a 60 by 60 image gives 20 by
                // 20.
                imageSize = gameObject.AddComponent<RectTransform>().sizeDelta = cellHotkey.image.gameObject.GetComponent<RectTransform>().sizeDelta / 3f;

                imageRect = gameObject.AddComponent<Image>();
                imageRect.sprite = cellHotkey.image.sprite;
                imageRect.color = new Color(0f, 0f, 0f, 0.5f);

                layoutElement = gameObject.AddComponent<LayoutElement>();
                layoutElement.preferredHeight = imageSize.x;
                layoutElement.preferredWidth = imageSize.y;

                inputObjectHelper.hotBarPageInfoImageList.Add(imageRect);

            }
            var grid = inputObject.AddComponent<GridLayoutGroup>();

            // Every indicator shares one size, so the last one's size fits all; if PAGE_MAX is
            // zero it stays (0,0).
            grid.cellSize = imageSize;

            grid.startCorner = GridLayoutGroup.Corner.UpperLeft;
            grid.startAxis = GridLayoutGroup.Axis.Horizontal;
            grid.childAlignment = TextAnchor.UpperLeft;
            grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            // With three fixed columns, nine pages would fill three rows.
            grid.constraintCount = 3;

            // Called last, once the indicator list is complete.
            inputObjectHelper.InitData();
            inputObjectHelper.LoadStart();
        }

    }
}
