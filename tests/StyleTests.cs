// Styles, prefs, shipped assets and the small library calls.
using System;
using System.Collections;
using System.IO;
using galneZo;
using UnityEngine;
using Xunit;

/// <summary>
/// Inherits from SceneTest, so every fact here starts and ends with Engine.Reset. Parallel runs are
/// turned off for the assembly, which keeps the facts that write PlayerPrefs or files under
/// Resources from interfering with each other.
/// </summary>
public class StyleTests : SceneTest
{
    // Load by name, assign, capture an object into a style, re-apply to its users.
    [Fact]
    public void StylesAreLoadedAssignedCapturedAndRefreshed()
    {
        // The scene is built in edit mode. Play then switches to a built player, so every style
        // assignment and lookup below runs in play mode.
        kissCamera cam = NewCamera();
        kissGroup src = NewGroup(cam, "Src");
        kissGroup user = NewGroup(cam, "User");
        kissLayout lo = NewLayout(cam);
        kissImage img = NewImage(cam);
        kissText txt = NewText(cam, "Hi");
        Play();

        // GetStyle takes a path below the UIStyles resources folder with no extension. The asset
        // it returns is named after the file alone.
        kissStyleCamera camStyle = kissStyleCamera.GetStyle("Default/Camera");
        Assert.Equal("Camera", camStyle.name);
        // A path that matches nothing gives null, not an exception.
        Assert.Null(kissStyleCamera.GetStyle("Default/Nothing"));
        // The lookup is typed: a path that holds a style of a different kind also gives null.
        Assert.Null(kissStyleImage.GetStyle("Default/Camera"));      // another type there
        cam.CamDepth = 3;
        cam.Style = camStyle;                                         // copies CamDepth 11 from the asset
        // Assigning a style overwrites the value set on the object just before, so the depth goes
        // from 3 to 11.
        Assert.Equal(11, cam.CamDepth);
        lo.Style = kissStyleLayout.GetStyle("Default/Layout");
        img.Style = kissStyleImage.GetStyle("Default/Image");
        txt.Style = kissStyleText.GetStyle("Default/Text");
        // The text style also brings in its bitmap font, which is found by name.
        Assert.Equal("bf.Tahoma.13", txt.BitmapFont.name);

        src.Margin.left = 5;
        // CreateInstance makes a style that lives only in memory with no asset behind it. The next
        // fact shows such a style has empty paths.
        kissStyleGroup style = kissStyleGroup.CreateInstance();
        // The group's own data is copied into the style and the call returns true. With a null
        // source it returns false, and the style keeps the 5 already captured, as the user check
        // below shows.
        Assert.True(kissStyle.TransferGroupDataToStyleData(src, style));
        Assert.Equal(5, style.Margin.left);
        Assert.False(kissStyle.TransferGroupDataToStyleData(null, style));
        user.Style = style;
        Assert.Equal(5, user.Margin.left);

        // Editing a style field does not reach its users on its own. They only change when
        // RefreshObjectsUsingStyle re-applies the style to the objects whose Style is this
        // instance.
        style.Margin.left = 9;
        kissStyle.RefreshObjectsUsingStyle(style);
        Assert.Equal(9, user.Margin.left);
        Assert.Equal(5, src.Margin.left);                             // does not use the style
    }

    // The style's place in the folder tree read from the listing "UIStyles/UIStyles".
    [Fact]
    public void StylePathsComeFromTheFolderTree()
    {
        kissStyleGroup shipped = kissStyleGroup.GetStyle("Default/Group");
        // The asset path includes the Resources folder and the .asset extension. The resource path
        // is relative to Resources and has no extension.
        Assert.Equal("Resources/UIStyles/Default/Group.asset", shipped.GetAssetPath());
        Assert.Equal("UIStyles/Default/Group", shipped.GetResourcePath());

        // Paths are found by the instance's place in the folder listing, not by its name. A
        // "Group" that is not in the listing gets empty strings for both paths.
        kissStyleGroup sameName = kissStyleGroup.CreateInstance();    // same file name, another instance
        sameName.name = "Group";
        Assert.Equal("", sameName.GetAssetPath());
        Assert.Equal("", sameName.GetResourcePath());
    }

    // The kissPref values go through PlayerPrefs under "section | name".
    [Fact]
    public void PrefsReadAndWriteThroughPlayerPrefs()
    {
        // Each pref takes a section, a key name and a default value. The default's type decides
        // which kind of value Value returns.
        var b = new kissPref("S", "b", true);
        var i = new kissPref("S", "i", 4);
        var f = new kissPref("S", "f", 0.5f);
        var s = new kissPref("S", "s", "x");
        var c = new kissPref("S", "c", Color.red);
        // Before anything is written, each Value returns its default, boxed in the default's own
        // type.
        Assert.Equal(new object[] { true, 4, 0.5f, "x", Color.red }, new[] { b.Value, i.Value, f.Value, s.Value, c.Value });

        // Every write goes straight to PlayerPrefs under the key "S | name".
        b.Value = false; i.Value = 7; f.Value = 1.5f; s.Value = "y"; c.Value = new Color(0f, 0f, 1f, 1f);
        // A bool is stored as an int, with false stored as 0.
        Assert.Equal(0, PlayerPrefs.GetInt("S | b", -1));
        Assert.Equal(7, PlayerPrefs.GetInt("S | i", -1));
        Assert.Equal(1.5f, PlayerPrefs.GetFloat("S | f", -1f));
        Assert.Equal("y", PlayerPrefs.GetString("S | s", ""));
        // A colour is stored one channel at a time, under the key plus a channel suffix. Here blue
        // is stored under "S | c_b".
        Assert.Equal(1f, PlayerPrefs.GetFloat("S | c_b", -1f));

        PlayerPrefs.SetInt("S | b", 2);                               // any nonzero int is true
        PlayerPrefs.SetFloat("S | c_g", 0.25f);
        // Value reads PlayerPrefs again on each access, so outside writes show up. Changing only
        // the green key turns the colour into (0, 0.25, 1, 1).
        Assert.Equal(true, b.Value);
        Assert.Equal(new Color(0f, 0.25f, 1f, 1f), c.Value);
        Assert.Equal(1.5f, f.ToFloat());
        Assert.Equal(7, i.ToInt());
        Assert.True(b.ToBool());

        // KeyFull is the whole stored key, section included. The default step is 0.1.
        Assert.Equal("Other | Depth Step Amount", kissPrefs.DepthStepAmount.KeyFull);
        Assert.Equal(0.1f, kissPrefs.DepthStepAmount.Value);
    }

    // The depth amount and auto depth sorting are loaded from their prefs, and
    // depth stacking steps by DepthStepAmount.
    [Fact]
    public void DepthSortingAndStepComeFromPrefs()
    {
        // The sorting pref is written before the camera exists. With it at 0 the group keeps z 0.
        PlayerPrefs.SetInt("Other | galneZo_Auto_Depth_Sorting", 0);
        kissGroup off = NewGroup(NewCamera());
        Play();
        Assert.Equal(0f, off.Pos.z);                                  // not re-stacked

        // A second scene starts here. After the reset, auto sorting is on again, as the re-stacked
        // group shows.
        Engine.Reset();
        PlayerPrefs.SetFloat("Other | Depth Step Amount", 0.5f);
        // galneZoDepthAmount reads the step pref written just above.
        Assert.Equal(0.5f, kissPrefs.galneZoDepthAmount);
        kissGroup on = NewGroup(NewCamera());
        Play();
        // The last argument sets the comparison precision to 4 decimal places.
        Assert.Equal(-0.5f, on.Pos.z, 4);                             // one step in front of the camera's node

        // The setter writes through to the same PlayerPrefs key that the getter reads.
        kissPrefs.galneZoDepthAmount = 0.2f;
        Assert.Equal(0.2f, PlayerPrefs.GetFloat("Other | Depth Step Amount", -1f));
    }

    // Deep copy through serialization.
    [Fact]
    public void ObjectCopierClonesDeep()
    {
        var m = new EHMethod { sName = "Go" };
        m.Params.Add(new EHMethodParam { sName = "a", enumNames = new[] { "x", "y" } });
        // Clone serializes and deserializes the object. The list and the array nested inside are
        // therefore new objects with equal contents.
        EHMethod mc = ObjectCopier.Clone(m);
        Assert.Equal("Go", mc.sName);
        Assert.NotSame(m.Params[0], mc.Params[0]);
        Assert.NotSame(m.Params[0].enumNames, mc.Params[0].enumNames);
        Assert.Equal("y", mc.Params[0].enumNames[1]);

        var root = new kissFolderStruc { name = "UIStyles" };
        root.Children.Add(new kissFolderStruc { name = "Default", Parent = root, type = kissIOType.Folder });
        // The Parent/Children cycle is rebuilt inside the copy instead of pointing back at the
        // source.
        kissFolderStruc rc = ObjectCopier.Clone(root);
        Assert.Same(rc, rc.Children[0].Parent);                       // the cycle points at the copy
        Assert.Equal(kissIOType.Folder, rc.Children[0].type);

        // A null input comes back as null without an exception.
        Assert.Null(ObjectCopier.Clone<EHMethod>(null));
        // A kissPref cannot be serialized this way, so Clone throws an ArgumentException.
        Assert.Throws<ArgumentException>(() => ObjectCopier.Clone(new kissPref("S", "k", 1)));
    }

    // The map is stored as two lists and rebuilt from them.
    [Fact]
    public void SettingsSurviveSerializationAsTwoLists()
    {
        var fresh = new kissSettings();
        // Settings is a dictionary rebuilt from two parallel lists. A new instance rebuilt this
        // way holds 3 entries, including "4" mapped to "Love".
        fresh.OnAfterDeserialize();                                   // from the lists' initial values
        Assert.Equal("Love", fresh.Settings["4"]);
        Assert.Equal(3, fresh.Settings.Count);

        kissLocale loc = ScriptableObject.CreateInstance<kissLocale>();
        loc.Numbers.Settings["Decimal Symbol"] = ",";
        loc.Numbers.Settings["Grouping"] = "3";
        // The copy gets its own dictionary. Of the two keys set above only one is new, so the 5
        // defaults become 6.
        kissLocale copy = UnityEngine.Object.Instantiate(loc);       // the engine serializes the copy
        Assert.NotSame(loc.Numbers.Settings, copy.Numbers.Settings);
        Assert.Equal(",", copy.Numbers.Settings["Decimal Symbol"]);
        Assert.Equal(6, copy.Numbers.Settings.Count);

        // A key stored twice (the inspector copies the last element into a new one) keeps its first value.
        string twice = Path.Combine(AppContext.BaseDirectory, "Resources", "Twice.asset");
        // The file is written into Resources so Resources.Load can find it. The finally block
        // deletes it again so later facts never see it.
        File.WriteAllText(twice, "{\"type\": \"kissLocale\", \"Numbers\": {\"_keys\": [\"a\", \"b\", \"b\"], \"_values\": [\"1\", \"2\", \"3\"]}}");
        try {
            kissLocale stored = Resources.Load("Twice", typeof(kissLocale)) as kissLocale;
            // The second "b", with value "3", is dropped.
            Assert.Equal(new[] { "1", "2" }, stored.Numbers.Settings.Values);
        } finally {
            File.Delete(twice);
        }
    }

    // Locale defaults and lookups, and the two loaders of user assets.
    [Fact]
    public void LocaleDataAndLoaders()
    {
        kissLocale loc = ScriptableObject.CreateInstance<kissLocale>();
        Assert.Equal("M/d/yyyy", loc.Date.Settings["Short Date"]);
        Assert.Equal("PM", loc.Time.Settings["PM Symbol"]);
        Assert.Equal("$", loc.Currency.Settings["Currency Symbol"]);
        Assert.Equal(5, loc.Numbers.Settings.Count);

        kissLocaleList list = kissLocaleList.CreateInstance();
        list.Locales.Add(new kissLocaleInfo { LocaleCode = "en-US" });
        list.Locales.Add(new kissLocaleInfo { LocaleCode = "fr-FR", LangName = "French" });
        // Lookups compare the code exactly and are case-sensitive. A miss gives -1 from the index
        // lookup and null from the object lookup.
        Assert.Equal(1, list.FindLocaleCodeIndex("fr-FR"));
        Assert.Equal("French", list.FindLocaleCode("fr-FR").LangName);
        Assert.Equal(-1, list.FindLocaleCodeIndex("fr-fr"));
        Assert.Null(list.FindLocaleCode("de-DE"));

        // A user's own assets, beside the shipped ones.
        string res = Path.Combine(AppContext.BaseDirectory, "Resources");
        // The two loaders look in different folders. The localized text is found under grpStyle
        // and the text asset under UIStyles/Default.
        string greeting = Path.Combine(res, "grpStyle", "Greeting.asset");
        string title = Path.Combine(res, "UIStyles", "Default", "Title.asset");
        Directory.CreateDirectory(Path.GetDirectoryName(greeting));
        File.WriteAllText(greeting, "{\"type\": \"kissLocalizedText\", \"Text\": \"Bonjour\", \"langCode\": \"fr-FR\"}");
        File.WriteAllText(title, "{\"type\": \"kissTextAsset\", \"Text\": \"Title\"}");
        try {
            kissLocalizedText lt = kissLocalizedText.GetkissLocalizedText("Greeting");
            Assert.Equal("Bonjour", lt.Text);
            Assert.Equal("fr-FR", lt.langCode);
            Assert.Null(kissLocalizedText.GetkissLocalizedText("Nothing"));

            kissTextAsset ta = kissTextAsset.GetKissTextAsset("Title");
            Assert.Equal("Title", ta.Text);
            Assert.Equal(kissState.DisabledOn, ta.states[(int)kissState.DisabledOn].state); // its private constructor ran
            Assert.Null(ta.BitmapFont);                                // "Fonts/bf.Tahoma.14" is not shipped
            // An asset with the right name but a different type gives null.
            Assert.Null(kissTextAsset.GetKissTextAsset("Text"));       // that one is a kissStyleText
        } finally {
            File.Delete(greeting);
            File.Delete(title);
        }
    }

    // Flag and mask helpers.
    [Fact]
    public void FlagAndMaskHelpers()
    {
        kissButton btn = kissButton.Left | kissButton.Middle;
        Assert.True(btn.IsLeft());
        Assert.False(btn.IsRight());
        Assert.True(btn.IsMiddle());
        kissModifier mod = kissModifier.Shift;
        Assert.Equal(new[] { false, true, false }, new[] { mod.IsAlt(), mod.IsShift(), mod.IsControl() });

        int mask = 0;
        // MaskedOption_Add ORs the option's bit into the mask, so Middle and then Left give 5.
        // MaskedOption_Remove clears only the bit it is given.
        kissUtility.MaskedOption_Add(ref mask, (int)kissMouseButton.Middle);
        kissUtility.MaskedOption_Add(ref mask, (int)kissMouseButton.Left);
        Assert.Equal(5, mask);
        kissUtility.MaskedOption_Remove(ref mask, (int)kissMouseButton.Left);
        Assert.False(kissUtility.MaskedOption_IsChecked(mask, (int)kissMouseButton.Left));
        Assert.True(kissUtility.MaskedOption_IsChecked(mask, (int)kissMouseButton.Middle));
    }

    // GameObject/Transform extensions and the Description attributes on the enums.
    [Fact]
    public void ObjectExtensionsAndDescriptions()
    {
        var parent = new GameObject("P");
        var child = new GameObject("C");
        child.transform.parent = parent.transform;
        Host behaviour = child.AddComponent<Host>();
        // Disabling the parent leaves the child's own active flag alone, but the child's behaviour
        // stops counting as active and enabled.
        parent.Disable();
        Assert.False(parent.activeSelf);
        Assert.False(behaviour.isActiveAndEnabled);                   // hidden under an inactive parent
        parent.Enable();
        Assert.True(behaviour.isActiveAndEnabled);

        child.transform.hideFlags = HideFlags.NotEditable;
        // HideInInspect adds its flag and keeps the ones already set. ShowInInspect removes only
        // that flag.
        child.transform.HideInInspect();
        Assert.Equal(HideFlags.NotEditable | HideFlags.HideInInspector, child.transform.hideFlags);
        child.transform.ShowInInspect();
        Assert.Equal(HideFlags.NotEditable, child.transform.hideFlags);

        // ToString on the Description attribute returns the text given on the enum field.
        var desc = (DescriptionAttribute)Attribute.GetCustomAttribute(typeof(kissObjectType).GetField("Camera"), typeof(DescriptionAttribute));
        Assert.Equal("kissCamera", desc.ToString());
        // The enforcement rule is an attribute on the enum type itself. Constructing one with no
        // argument gives DefaultToValue.
        var rule = (DescriptiveEnumEnforcementAttribute)Attribute.GetCustomAttribute(typeof(kissObjectType), typeof(DescriptiveEnumEnforcementAttribute));
        Assert.Equal(DescriptiveEnumEnforcementAttribute.EnforcementTypeEnum.ThrowException, rule.EnforcementType);
        Assert.Equal(DescriptiveEnumEnforcementAttribute.EnforcementTypeEnum.DefaultToValue, new DescriptiveEnumEnforcementAttribute().EnforcementType);
    }

    // The waits in a user's coroutine, and a SectionPanel animated from OnGUI.
    [Fact]
    public void WaitsAndSectionPanel()
    {
        var host = new GameObject("Host").AddComponent<Host>();
        // StartCoroutine runs the body up to its first wait straight away. Because
        // WaitForLayoutComplete finishes at once, step becomes 1 before any frame has run.
        host.StartCoroutine(host.Waits());
        Assert.Equal(1, host.step);                                   // WaitForLayoutComplete ends at once
        Frames(2);
        Assert.Equal(1, host.step);                                   // WaitWhile holds while the predicate is true
        host.hold = false;
        Frames(1);
        Assert.Equal(2, host.step);

        PlayerPrefs.SetInt("panel", 0);
        Assert.False(new SectionPanel("panel").isExpanded);           // editor: read from PlayerPrefs

        host.panel = new SectionPanel { isExpanded = false };
        host.panel.StartAnimating();                                  // collapsing, backdated 0.01 s
        // A rate of 5 per second means a full collapse takes 0.2 s. While the panel is animating,
        // ProcessVisibility returns true.
        Engine.RunFrame(0.09f);                                       // 0.1 s in: 1 - 0.1 * 5
        Assert.Equal(0.5f, host.panel.AnimVal, 3);
        Assert.True(host.panel.ProcessVisibility());
        // At 0.3 s the computed value would go past Min, so it is clamped. The animation stops,
        // and for the collapsed panel ProcessVisibility returns false.
        Engine.RunFrame(0.2f);                                        // past the end: clamped to Min
        Assert.Equal(host.panel.Min, host.panel.AnimVal);
        Assert.False(host.panel.isAnimating);
        Assert.False(host.panel.ProcessVisibility());
    }

    /// <summary>
    /// One component serves three purposes: a plain behaviour for the active checks, the owner of
    /// the waits coroutine, and the driver of the panel from OnGUI.
    /// </summary>
    class Host : MonoBehaviour
    {
        public int step;
        public bool hold = true;
        public SectionPanel panel;

        public IEnumerator Waits()
        {
            yield return new WaitForLayoutComplete();
            step = 1;
            yield return new WaitWhile(() => hold);
            step = 2;
        }

        /// <summary>
        /// The panel only advances while it is set on the host, because OnGUI runs on each frame
        /// and that call is what moves it.
        /// </summary>
        void OnGUI() { if (panel != null) panel.ProcessAnimation(); }
    }
}
