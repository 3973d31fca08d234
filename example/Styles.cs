// Styles, prefs and the small library calls, as a host and a user's script use them.
using System;
using galneZo;
using UnityEngine;

static class Styles
{
    public static void Run()
    {
        Engine.Reset();
        // Set before any object is created or frame is run, so the pref is already in place while
        // the scene is built; step 3 reads it back.
        PlayerPrefs.SetFloat("Other | Depth Step Amount", 0.5f);    // the depth step pref
        GameObject cam_go = kissCamera.Create_kissCamera(false, null, "UI Camera");
        kissGroup a = kissGroup.Create_kissGroup(false, cam_go.transform, "A").GetComponent<kissGroup>();
        kissGroup b = kissGroup.Create_kissGroup(false, cam_go.transform, "B").GetComponent<kissGroup>();
        GameObject img_go = null;
        kissImage.Create_kissImage(false, b.transform, "I", ref img_go);
        kissImage img = img_go.GetComponent<kissImage>();
        // The play-mode flags flip only after the scene is built in edit mode, as in Main, and
        // three frames run before any step.
        Application.isEditor = false;
        Application.isPlaying = true;
        for (int i = 0; i < 3; i++) Engine.RunFrame();

        // 1. Load a shipped style, capture an object into a new one, assign it and re-apply it.
        kissCamera cam = cam_go.GetComponent<kissCamera>();
        cam.Style = kissStyleCamera.GetStyle("Default/Camera");
        // Set before A is passed to TransferGroupDataToStyleData, so the margin is part of what
        // gets captured.
        a.Margin.left = 5;
        kissStyleGroup style = kissStyleGroup.CreateInstance();
        kissStyle.TransferGroupDataToStyleData(a, style);
        b.Style = style;
        // Read before the style is edited, so the printed line can compare the captured margin
        // with the margin after the refresh call.
        int before = b.Margin.left;
        // B already holds this style when it is edited, so the printout shows what the refresh
        // call that follows carries to B.
        style.Margin.left = 9;
        kissStyle.RefreshObjectsUsingStyle(style);
        kissStyleImage imgStyle = ScriptableObject.CreateInstance<kissStyleImage>();
        kissStyle.TransferImageDataToStyleData(img, imgStyle);
        img.Style = imgStyle;
        // Same order as B's margin: capture, assign, edit, then refresh.
        imgStyle.AntiAlias_QuadDepth = 0.5f;
        kissStyle.RefreshObjectsUsingStyle(imgStyle);
        Console.WriteLine($"styles: camera depth {cam.CamDepth} from {cam.Style.name}; B margin {before} captured, {b.Margin.left} after refresh; image I in B quad depth {img.AntiAlias_QuadDepth} after refresh");
        // 2. Paths in the folder tree.
        Console.WriteLine($"style paths: {cam.Style.GetAssetPath()} | {cam.Style.GetResourcePath()}");
        // 3. Prefs: depth stacking uses the depth step pref.
        Console.WriteLine($"prefs: depth step {kissPrefs.DepthStepAmount.ToFloat()}, auto depth sorting {kissPrefs.AutoDepthSortingPref.ToBool()}, A depth {a.Pos.z}");
        // 4. Deep copy.
        var m = new EHMethod { sName = "OnClick" };
        m.Params.Add(new EHMethodParam { sName = "count" });
        EHMethod copy = ObjectCopier.Clone(m);
        // False here means the clone holds its own parameter object rather than the original's.
        Console.WriteLine($"clone: {copy.sName}({copy.Params[0].sName}), same param object {ReferenceEquals(copy.Params[0], m.Params[0])}");
        // 5 and 6. Settings kept as two lists, through the engine's copy; locale lookups.
        kissLocale loc = ScriptableObject.CreateInstance<kissLocale>();
        loc.Numbers.Settings["Decimal Symbol"] = ",";
        // The setting is edited before Instantiate, so the printed copy shows whether the copy
        // carried it.
        kissLocale locCopy = UnityEngine.Object.Instantiate(loc);
        kissLocaleList list = kissLocaleList.CreateInstance();
        list.Locales.Add(new kissLocaleInfo { LocaleCode = "en-US" });
        list.Locales.Add(new kissLocaleInfo { LocaleCode = "fr-FR" });
        // The ternary prints "none" when GetKissTextAsset returns null, and "found" otherwise.
        Console.WriteLine($"locale: copied decimal symbol '{locCopy.Numbers.Settings["Decimal Symbol"]}', short date {loc.Date.Settings["Short Date"]}, fr-FR at {list.FindLocaleCodeIndex("fr-FR")}, text asset 'Text' {(kissTextAsset.GetKissTextAsset("Text") == null ? "none" : "found")}");
        // 7. Small helpers.
        int mask = 0;
        // mask starts at 0 and is passed by ref, so the printed value is whatever MaskedOption_Add
        // wrote into it.
        kissUtility.MaskedOption_Add(ref mask, (int)kissMouseButton.Middle);
        // IsRight tests (Btn & Right) == Right, so it is true only if every bit of Right is among
        // the combined Left and Middle bits.
        Console.WriteLine($"helpers: Left|Middle IsRight {(kissButton.Left | kissButton.Middle).IsRight()}, mask {mask}");
    }
}
