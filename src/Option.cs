/*
 * Holds the player's settings and stores them as one comma-separated line of twelve fields:
 * language, music and sfx volumes, two flags, a position offset, a rotation and a standing level.
 * FromAllFiles first tries settings.truc in the config directory through FromDefaultSettings. If
 * that gives nothing, it falls back to platformInfo.truc beside the data folder, whose extra
 * leading field FromOldSettings drops before the same FromSettings parsing. FromSettings reads
 * fields by position and replaces any missing or unreadable field with a default, so short lines
 * still load. ToString writes the same order, Save writes it back to settings.truc, and ApplyAll
 * pushes the values into the game through OptionManager's static Apply methods.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Jalvafen;
using UnityEngine;
using UnityToolbag;
using IO = System.IO;

public class Option {
    #region Serialized fields
    /// <summary>
    /// True only when the stored language was "auto" and a PlatformManager supplied the language,
    /// so ToString writes "auto" again instead of the resolved value.
    /// </summary>
    public bool DefaultLanguage;
    public Languages language;

    public float musicVolume;
    public float sfxVolume;

    public bool ObserVR;
    public bool LIVShowHand;

    /// <summary>
    /// Offset components are kept as separate floats so they serialize as plain fields; PosCal
    /// assembles them into a Vector3.
    /// </summary>
    public float posCalX;
    public float posCalY;
    public float posCalZ;

    /// <summary>
    /// Declared with W first, but serialized and read in x, y, z, w order.
    /// </summary>
    public float rotCalW;
    public float rotCalX;
    public float rotCalY;
    public float rotCalZ;

    /// <summary>
    /// True when standing came from StandingManager.DefaultLevel, because the field was "auto",
    /// missing or unparseable; it is saved back as "auto".
    /// </summary>
    public bool DefaultStanding;
    public StandingSystemLevel standing;
    #endregion

    #region C# Properties
    public Vector3 PosCal {
        get {
            return new Vector3(posCalX, posCalY, posCalZ);
        }
    }

    public Quaternion RotCal {
        get {
            // Unity's Quaternion constructor takes (x, y, z, w), so W goes last here.
            return new Quaternion(rotCalX, rotCalY, rotCalZ, rotCalW);
        }
    }
    #endregion
    #region Private constructors and fields

    /// <summary>
    /// Private, so instances only come from the static From* factories.
    /// </summary>
    private Option() {
    }

    /// <summary>
    /// Matches the TryParse signature, so bool.TryParse and float.TryParse can be handed to the
    /// generic Parse helper.
    /// </summary>
    private delegate bool Parser<T>(string input, out T output);
    private static Parser<bool> boolParser = bool.TryParse;
    private static Parser<float> floatParser = float.TryParse;
    #endregion
    #region Static methods

    /// <summary>
    /// The old format has one extra leading field. Copying from index 1 shifts ["a", lang, vol,
    /// ...] to [lang, vol, ...]; a one-element array becomes empty and FromSettings returns null.
    /// </summary>
    public static Option FromOldSettings(string[] data) {
        if (data == null)
            return null;

        var copy = new List<string>();
        for (int i = 1; i < data.Length; i++) {
            copy.Add(data[i]);
        }

        return Option.FromSettings(copy.ToArray());
    }

    /// <summary>
    /// Returns null only for a null or empty array; otherwise it always returns an Option, with
    /// defaults filling any field that is absent or fails to parse.
    /// </summary>
    public static Option FromSettings(string[] data) {
        if (data == null)
            return null;
        if (data.Length == 0)
            return null;

        var op = new Option();

        if (data.Length >= 1) {
            string langStr = null;
            // If no PlatformManager is in the scene, langStr stays null, the literal "auto" goes
            // to TryParse and DefaultLanguage stays false.
            if (data[0] == "auto") {
                var pm = UnityEngine.Object.FindObjectOfType<PlatformManager>();
                if (pm != null) {
                    langStr = pm.GetDefaultLangagueString();
                    op.DefaultLanguage = true;
                }
            }

            // The success flag is ignored, so language is whatever GameTextManager.TryParse leaves
            // in its out parameter.
            GameTextManager.TryParse(langStr ?? data[0], out op.language);
        }

        // Every i++ advances one position even when Parse falls back, which keeps each field at
        // its fixed index: 0 language, 1–2 volumes, 3–4 flags, 5–7 position, 8–10 rotation.
        int i = 1;

        // Example: a three-field line sets both volumes from indices 1 and 2, and everything from
        // index 3 on takes its default: ObserVR true, LIVShowHand false, zero offset, identity
        // rotation.
        op.musicVolume = Parse(data, i++, 1.0f);
        op.sfxVolume = Parse(data, i++, 1.0f);

        op.ObserVR = Parse(data, i++, true);
        op.LIVShowHand = Parse(data, i++, false);

        op.posCalX = Parse(data, i++, 0.0f);
        op.posCalY = Parse(data, i++, 0.0f);
        op.posCalZ = Parse(data, i++, 0.0f);

        op.rotCalX = Parse(data, i++, Quaternion.identity.x);
        op.rotCalY = Parse(data, i++, Quaternion.identity.y);
        op.rotCalZ = Parse(data, i++, Quaternion.identity.z);
        op.rotCalW = Parse(data, i++, Quaternion.identity.w);

        // Here i is 11, so standing is the twelfth field.
        if (data.Length > i) {
            op.DefaultStanding = data[i] == "auto";

            if (op.DefaultStanding) {
                op.standing = StandingManager.DefaultLevel();
            } else {
                // Enum.Parse throws on a name it doesn't know. The catch logs the error and falls
                // back to the default level, flagging DefaultStanding so the next save writes
                // "auto".
                try {
                    op.standing = (StandingSystemLevel)Enum.Parse(typeof(StandingSystemLevel), data[i]);
                } catch {
                    Debug.LogErrorFormat("Cannot convert {0} to a value of type StandingSystemLevel", data[i]);
                    op.DefaultStanding = true;
                    op.standing = StandingManager.DefaultLevel();
                }
            }
            i++;
        } else {
            op.DefaultStanding = true;
            op.standing = StandingManager.DefaultLevel();
        }

        return op;
    }

    /// <summary>
    /// Returns null when settings.truc is absent or empty, which is the signal FromAllFiles uses to
    /// try the old file.
    /// </summary>
    public static Option FromDefaultSettings() {
        string name = "settings.truc";
        string data = null;
        string path = System.IO.Path.Combine(StandardPaths.configDirectory, name);
        if (IO.File.Exists(path)) {
            data = IO.File.ReadAllText(path);
        }

        if (data == null || data.Length == 0)
            return null;

        return FromSettings(data.Split(','));
    }

    public static Option FromAllFiles() {
        Option op = FromDefaultSettings();
        if (op == null) {
            // The old file sits in the parent of dataPath: "/game/App_Data" gives
            // "/game/platformInfo.truc". If neither file exists, the method returns null.
            string oldPath = Application.dataPath.Substring(0, Application.dataPath.LastIndexOf('/')) + "/platformInfo.truc";
            if (IO.File.Exists(oldPath)) {
                string[] split = IO.File.ReadAllText(oldPath).Split(',');
                op = FromOldSettings(split);
            }
        }

        return op;
    }

    public static Option FromAllFiles(out bool fromOldOrNew) {
        Option op = FromDefaultSettings();
        if (op == null) {
            string oldPath = Application.dataPath.Substring(0, Application.dataPath.LastIndexOf('/')) + "/platformInfo.truc";
            if (IO.File.Exists(oldPath)) {
                string[] split = IO.File.ReadAllText(oldPath).Split(',');
                op = FromOldSettings(split);
            }

            // True whenever settings.truc gave nothing, even if the old file was also missing and
            // op is null.
            fromOldOrNew = true;
        } else {
            fromOldOrNew = false;
        }

        return op;
    }
    #endregion

    /// <summary>
    /// Writes to the same settings.truc path that FromDefaultSettings reads.
    /// </summary>
    public void Save() {
        string name = "settings.truc";
        string data = this.ToString();
        string path = IO.Path.Combine(StandardPaths.configDirectory, name);
        if (IO.File.Exists(path)) {
            IO.File.Delete(path);
        }
        IO.File.WriteAllText(path, data);
    }

    public void ApplyAll() {
        OptionManager.ApplyLanguage(language);
        OptionManager.ApplyLIVShowHand(LIVShowHand);
        OptionManager.ApplyMusicVolume(musicVolume);
        OptionManager.ApplySFXVolume(sfxVolume);
        OptionManager.ApplyCalibration(PosCal, RotCal);
        OptionManager.ApplyStanding(standing);
    }

    /// <summary>
    /// Emits the twelve fields in exactly the order FromSettings reads them, with no trailing
    /// comma. Bools come out as "True" or "False", which bool.TryParse accepts.
    /// </summary>
    public override string ToString() {
        var str = new StringBuilder();

        if (DefaultLanguage)
            str.Append("auto");
        else
            str.Append(language.ToString());
        str.Append(',');

        str.Append(musicVolume);
        str.Append(',');
        str.Append(sfxVolume);
        str.Append(',');

        str.Append(ObserVR);
        str.Append(',');
        str.Append(LIVShowHand);
        str.Append(',');

        str.Append(posCalX);
        str.Append(',');
        str.Append(posCalY);
        str.Append(',');
        str.Append(posCalZ);
        str.Append(',');

        str.Append(rotCalX);
        str.Append(',');
        str.Append(rotCalY);
        str.Append(',');
        str.Append(rotCalZ);
        str.Append(',');
        str.Append(rotCalW);
        str.Append(',');

        if (DefaultStanding) {
            str.Append("auto");
        } else {
            str.Append(standing.ToString());
        }

        return str.ToString();
    }

    #region Parse helpers
    private static bool Parse(string[] data, int index, bool defaultValue) {
        return Parse(data, index, defaultValue, bool.TryParse);
    }

    private static float Parse(string[] data, int index, float defaultValue) {
        return Parse(data, index, defaultValue, float.TryParse);
    }

    /// <summary>
    /// Returns defaultValue when the index is past the end or the parser rejects the text, so
    /// callers can ask for any non-negative index.
    /// </summary>
    private static T Parse<T>(string[] data, int index, T defaultValue, Parser<T> parser) {
        T value;
        if (index < data.Length && parser(data[index], out value))
            return value;
        return defaultValue;
    }
    #endregion
}
