using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // The workshop upload in the Nest wardrobe's workshop panel (AiLocker.skinsWorkshop): the item's name and
    // description, two browse buttons (DirFinderHelper: skin, preview) that open the Directory Finder widget over the
    // real file system and show the chosen picture, and the upload button (ButtonUploadWs).
    public static partial class Scenes
    {
        static void Workshop()
        {
            GameObject panel = GameObject.Find("Locker").GetComponent<AiLocker>().skinsWorkshop;
            var upload = Button<ButtonUploadWs>("ButtonUploadWs", panel, "Upload to Steam");
            upload.itemName = Add<UIInput>("InputItemName", panel);
            upload.itemDesc = Add<UIInput>("InputItemDesc", panel);
            Add<BoxCollider>(upload.itemName.gameObject);
            Add<BoxCollider>(upload.itemDesc.gameObject);

            var blocker = Ui("Blocker", panel.transform.parent.gameObject);
            Add<BoxCollider>(blocker);
            blocker.SetActive(false);
            var finder = DirectoryFinderWidget();
            foreach (bool preview in new[] { false, true })
            {
                string what = preview ? "Preview" : "Skin";
                var browse = Button<DirFinderHelper>("ButtonBrowse" + what, panel, "Choose " + what);
                browse.dfcGo = finder.gameObject;
                browse.dfc = finder;
                browse.blocker = blocker;
                browse.isPreview = preview;
                browse.destinationTexture = Add<UITexture>("Image" + what, panel);
            }
        }

        // The Directory Finder widget (uGUI, hidden until a browse button opens it): the file list (Container, rows
        // cloned from its ItemF0), the drive list, Back / Open / Action buttons, the selected item and the path.
        static DFWDirectoryFinderController DirectoryFinderWidget()
        {
            var root = New("DirectoryFinderWidget_Unity");
            var list = Add<DFWDirectoryFinder>("Container", root);
            UiRow<DFWItemF>("ItemF0", list.gameObject);
            Add<DFWResizeVerticalGroup>("VerticalGroup", list.gameObject);

            var drive = Add<DFWDrive>("DriveSelectionList", root);
            drive.Finder = list;
            UiText(Add<Toggle>("Button", drive.gameObject).gameObject, "/");
            var scroll = New("ScrollRect", drive.gameObject);
            UiRow<DFWDriveItem>("Item0", scroll);
            Add<DFWResizeVerticalGroup>("VerticalGroup", scroll);

            foreach (string name in new[] { "BackButton", "OpenButton", "ActionButton" })
            {
                var button = Add<Button>(name, root).gameObject;
                Add<DFWDirectoryFinderButton>(button);
                UiText(button, name.Replace("Button", ""));
            }
            Add<Text>("ItemSelected", root);
            Add<Text>("Path", New("Footer", root));

            var controller = Add<DFWDirectoryFinderController>(root);
            controller.FindFiles = true;
            controller.ShowPath = true;
            controller.EventFunction = "FileChoosen";
            root.SetActive(false);
            return controller;
        }

        // A list row template: a button showing its name, one row high.
        static void UiRow<T>(string name, GameObject parent) where T : Component
        {
            var row = New(name, parent);
            Add<RectTransform>(row).sizeDelta = new Vector2(400f, 30f);
            Add<Button>(row);
            Add<Text>(row);
            Add<T>(row);
        }

        static void UiText(GameObject go, string text)
        {
            Add<Text>("Text", go).text = text;
        }
    }
}
