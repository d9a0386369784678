/*
 * Stores values in Unity's PlayerPrefs beyond its native int, float and string types: arrays are
 * joined into one string with a separator and split back on read, a Vector3 goes through the float
 * array path, and a bool is kept as int 1 or 0. Every setter ends in PlayerPrefs, either directly
 * or through SetString. Every getter either checks HasKey or relies on PlayerPrefs' zero or empty
 * default. The overloads that take a default value and size build a filled array only when the key
 * is absent, and otherwise delegate to the plain getter.
 */
using UnityEngine;
using System;
using System.Text;
using System.Linq;

public static class PlayerPrefsX {
    // UnityのPlayerPrefsはVector3型はサポートしていない.
    // ここでは、float型の配列に変換して、Vector3の値を保存できるようにした.
    public static bool SetVector3(string key, Vector3 vector) {
        // Example: (1, 2, 3) is saved as the string "1|2|3" under key, the same format a float
        // array under that key would have.
        return SetFloatArray(key, new float[] { vector.x, vector.y, vector.z } );
    }

    // Deletes all PlayerPrefs info.
    public static void DeleteAll () {
        PlayerPrefs.DeleteAll ();
    }

    // UnityのPlayerPrefsはVector3型はサポートしていない.
    // ここでは、float型の配列に変換していたVector3の値を取得できるようにした.
    public static Vector3 GetVector3(string key) {
        float[] floatArray = GetFloatArray(key);
        // A missing key yields an empty array from GetFloatArray, and an array of one or two
        // values also lands here, so both read as Vector3.zero; values past the third are ignored.
        if (floatArray.Length < 3) {
            return Vector3.zero;
        }
        return new Vector3(floatArray[0], floatArray[1], floatArray[2]);
    }

    // bool型の配列を保存しておくために、|で区切った文字列にして保存する.
    // 取得時に|で区切った文字列を配列形式に変換する.
    public static bool SetBoolArray (string key, params bool[] boolArray) {
        // An empty array is rejected and nothing is written, so an array stored through this
        // method has at least one element and its read never splits an empty string.
        if (boolArray.Length == 0) {
            return false;
        }
        var nStr = new StringBuilder ();
        // Every element but the last is followed by a bar and the last is not, so (true, false)
        // becomes "True|False", the text bool's ToString produces.
        for(var i = 0; i < boolArray.Length - 1; i++) {
            nStr.Append (boolArray [i]).Append ("|");
        }
        nStr.Append (boolArray [boolArray.Length - 1]);

        try {
            SetString (key, nStr.ToString ());
        } catch (Exception) {
            return false;
        }
        return true;
    }

    // |で区切られた文字列をbool型配列に変換取得する.
    public static bool[] GetBoolArray (string key) {
        if (PlayerPrefs.HasKey (key)) {

            // Split on the bar char gives one element per stored value, e.g. "True|False" gives
            // two; Convert.ToBoolean accepts "True" or "False" in any case and throws on other
            // text.
            var bStr = GetString (key).Split ("|" [0]);
            var res = new bool[bStr.Length];

            for (var i = 0; i < bStr.Length; i++) {
                res [i] = Convert.ToBoolean (bStr [i]);
            }
            return res;
        }
        return new bool[0];
    }

    // |で区切られた文字列をbool型配列に変換取得する.
    // デフォルト値のサイズ, 値を指定できるバージョン.
    public static bool[] GetBoolArray (string key, bool defaultValue, int defaultSize) {
        // With the key present the stored array is returned whatever its length; defaultSize only
        // sizes the array built for a missing key, e.g. (false, 3) gives {false, false, false}.
        if (PlayerPrefs.HasKey (key)) {
            return GetBoolArray (key);
        }

        //デフォルトサイズ、デフォルト値で配列を作成する
        var defaultArray = new bool[defaultSize];
        for (int i = 0; i < defaultSize; i++) {
            defaultArray [i] = defaultValue;		
        }
        return defaultArray;
    }

    // int型の配列を保存しておくために、|で区切った文字列にして保存する.
    // 取得時に|で区切った文字列を配列形式に変換する.
    public static bool SetIntArray (string key, params int[] intArray) {
        if (intArray.Length == 0) {
            return false;
        }
        var nStr = new StringBuilder ();
        // Example: (1, 20, -5) is stored as "1|20|-5"; the minus sign is kept because only the bar
        // separates values.
        for(var i = 0; i < intArray.Length - 1; i++) {
            nStr.Append (intArray [i]).Append ("|");
        }
        nStr.Append (intArray [intArray.Length - 1]);

        try {
            SetString (key, nStr.ToString ());
        } catch (Exception) {
            return false;
        }
        return true;
    }

    // |で区切られた文字列をint型配列に変換取得する.
    public static int[] GetIntArray (string key) {
        if (PlayerPrefs.HasKey (key)) {

            var temp = GetString (key).Split ("|" [0]);
            var trans = new int[temp.Length];

            for (var i = 0; i < temp.Length; i++) {
                // Convert.ToInt32 throws on any element that is not an integer, such as text
                // written under the same key by another setter.
                trans [i] = Convert.ToInt32 (temp [i]);
            }
            return trans;
        }
        return new int[0];
    }

    // |で区切られた文字列をint型配列に変換取得する.
    // デフォルト値のサイズ, 値を指定できるバージョン.
    public static int[] GetIntArray (string key, int defaultValue, int defaultSize) {
        if (PlayerPrefs.HasKey (key)) {
            return GetIntArray (key);
        }

        //デフォルトサイズ、デフォルト値で配列を作成する
        var defaultArray = new int[defaultSize];
        for (int i = 0; i < defaultSize; i++) {
            defaultArray [i] = defaultValue;		
        }
        return defaultArray;
    }

    // float型の配列を保存しておくために、|で区切った文字列にして保存する.
    // 取得時に|で区切った文字列を配列形式に変換する.
    public static bool SetFloatArray (string key, params float[] floatArray) {
        if (floatArray.Length == 0) {
            return false;
        }
        var nStr = new StringBuilder();
        for(int i = 0; i < floatArray.Length - 1; i++) {
            nStr.Append(floatArray[i]).Append("|");
        }
        nStr.Append(floatArray[floatArray.Length - 1]);

        try {
            SetString(key, nStr.ToString());
        }catch (Exception) {
            return false;
        }
        return true;
    }

    // |で区切られた文字列をfloat型配列に変換取得する.
    public static float[] GetFloatArray (string key) {

        if (PlayerPrefs.HasKey (key)) {
            var bStr = GetString (key).Split ("|" [0]);
            var res = new float[bStr.Length];

            for (int i = 0; i < bStr.Length; i++) {
                // Append wrote each float with the current culture and Convert.ToSingle parses
                // with it too, so values read back as written only while the culture is unchanged.
                res[i] = Convert.ToSingle(bStr[i]);
            }
            return res;
        }
        return new float[0];
    }

    // |で区切られた文字列をfloat型配列に変換取得する.
    // デフォルト値のサイズ, 値を指定できるバージョン.
    public static float[] GetFloatArray (string key, float defaultValue, int defaultSize) {
        if (PlayerPrefs.HasKey (key)) {
            return GetFloatArray (key);
        }

        //デフォルトサイズ、デフォルト値で配列を作成する
        var defaultArray = new float[defaultSize];

        for (int i = 0; i < defaultSize; i++)  {
            defaultArray[i] = defaultValue;
        }
        return defaultArray;

    }		

    // string型の配列を保存しておくために、指定した文字列で区切った文字列にして保存する.
    // 取得時に指定した文字列を区切りとした配列形式に変換する.
    public static bool SetStringArray (string key, char separator, params string[] stringArray) {
        // Elements must not contain the separator: {"a,b", "c"} joined with ',' reads back as
        // three elements. Null entries join as empty strings.
        if (stringArray.Length == 0) {
            return false;
        }

        try {
            SetString (key, String.Join (separator.ToString (), stringArray));
        } catch (Exception) {
            return false;
        }
        return true;
    }

    // string型の配列を保存しておくために、改行文字とした文字列にして保存する.
    // 取得時に改行文字を区切りとした配列形式に変換する.
    public static bool SetStringArray (string key, params string[] stringArray) {
        // Line breaks serve as the separator here, so any element containing one comes back as
        // extra elements.
        if (!SetStringArray (key, "\n" [0], stringArray)) {
            return false;
        }
        return true;
    }

    // 指定した文字列で区切られた文字列をstring型配列に変換取得する.
    public static string[] GetStringArray (string key, char separator) {
        if (PlayerPrefs.HasKey (key)) {
            return (GetString (key).Split (separator));
        }
        return new string[0];
    }

    // 改行文字で区切られた文字列をstring型配列に変換取得する.
    public static string[] GetStringArray (string key) {
        if (PlayerPrefs.HasKey (key)) {
            return (GetString (key).Split ("\n" [0]));
        }
        return new string[0];
    }

    // 指定した文字列を区切りとした文字列をstring型配列に変換取得する.
    // デフォルト値のサイズ, 値を指定できるバージョン.
    public static string[] GetStringArray (string key, char separator, string defaultValue, int defaultSize) {
        if (PlayerPrefs.HasKey (key)) {
            return (GetString (key).Split (separator));
        }

        //デフォルトサイズ、デフォルト値で配列を作成する
        var defaultArray = new string[defaultSize];
        for (int i = 0; i < defaultSize; i++) {
            defaultArray [i] = defaultValue;		
        }
        return defaultArray;
    }

    // 改行文字で区切られた文字列をstring型配列に変換取得する.
    // デフォルト値のサイズ, 値を指定できるバージョン.
    public static string[] GetStringArray (string key, string defaultValue, int defaultSize) {
        return GetStringArray (key, "\n" [0], defaultValue, defaultSize);
    }

    // bool型の値を保存する
    public static void SetBool (string name, bool booleanValue) {
        // Kept as int 1 or 0, so GetInt on the same key also reads it.
        PlayerPrefs.SetInt (name, booleanValue ? 1 : 0);
    }

    // bool型の値を取得する.
    // デフォルト値はfalse.
    public static bool GetBool (string name) {
        // Any stored int other than 1 reads as false, and a missing key gives PlayerPrefs' default
        // 0, hence false.
        return (PlayerPrefs.GetInt (name) == 1) ? true : false;
    }

    // bool型の値を取得する.
    // デフォルト値をしっかりサポートしているバージョン.
    public static bool GetBool (string name, bool defaultValue) {
        // HasKey lets a missing key return defaultValue, which GetBool(name) alone cannot tell
        // apart from a stored false.
        if (PlayerPrefs.HasKey (name)) {
            return GetBool (name);
        }
        return defaultValue;
    }


    // 文字列を保存する.
    public static bool SetString (string key, string value) {
        // Concatenating with string.Empty turns a null value into "", so null is stored as an
        // empty string; the method always returns true.
        PlayerPrefs.SetString (key, string.Empty + value);
        return true;
    }

    // 文字列を取得する.
    public static string GetString (string key) {
        return PlayerPrefs.GetString (key);
    }

    // int型の値を保存する
    public static void SetInt (string key, int value) {
        PlayerPrefs.SetInt (key, value);
    }

    // int型の値を取得する.
    // デフォルト値0
    public static int GetInt (string key) {
        return PlayerPrefs.GetInt(key, 0);
    }

    // float型の値を保存する
    public static bool SetFloat (string key, float value) {
        PlayerPrefs.SetFloat (key, value);
        return true;
    }

    // float型の値を取得する.
    // デフォルト値0.0(float)
    public static float GetFloat (string key) {
        return PlayerPrefs.GetFloat (key);
    }
}
