/*
 * Stateless static helpers that other code calls directly. They cover XML reading and writing
 * through XmlSerializer, from a file path or a Unity Resources text asset, and copy-with-change
 * operations on arrays. Others handle stepping, reversing and picking random turns for
 * Character.Direction on a grid, plus a currency symbol lookup, PNG loading, and changes applied
 * across a GameObject's hierarchy. Nothing is kept between calls, so they need no order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class MiscUtil {

    /// <summary>
    /// A missing file makes StreamReader throw, and XML that doesn't fit T makes Deserialize throw
    /// InvalidOperationException.
    /// </summary>
    public static T LoadXMLFromPath<T>(string path) {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (StreamReader reader = new StreamReader(path)) {
            return (T)serializer.Deserialize(reader);
        }
    }

    public static void SaveXMLToPath<T>(string path, T obj) {
        // GetDirectoryName gives an empty string for a bare file name; then no folder is made and
        // the file goes to the working folder. StreamWriter replaces any existing file.
        string folder = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder)) {
            Directory.CreateDirectory(folder);
        }
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (StreamWriter writer = new StreamWriter(path)) {
            serializer.Serialize(writer, obj);
        }
    }

    /// <summary>
    /// path is relative to a Resources folder and has no extension, as Resources.Load needs. If
    /// nothing is found, textAsset is null and reading its text throws.
    /// </summary>
    public static T LoadXMLFromResources<T>(string path) {
        TextAsset textAsset = Resources.Load<TextAsset>(path);
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (StringReader reader = new StringReader(textAsset.text)) {
            return (T)serializer.Deserialize(reader);
        }
    }

    /// <summary>
    /// Returns a new array one longer with item last, leaving the passed array unchanged, so
    /// callers must keep the result: [a, b] plus c gives [a, b, c].
    /// </summary>
    public static T[] AddItemToArray<T>(T[] array, T item) {
        T[] result = new T[array.Length + 1];
        Array.Copy(array, result, array.Length);
        result[array.Length] = item;
        return result;
    }

    /// <summary>
    /// Copies around the removed slot. For [a, b, c, d] and index 1, the first copy takes a, and
    /// the second puts c and d into slots 1 and 2, giving [a, c, d]. index must be 0 to Length - 1
    /// or Array.Copy throws; an empty array already fails at the new length of -1.
    /// </summary>
    public static T[] RemoveItemFromArrayAt<T>(T[] array, int index) {
        T[] result = new T[array.Length - 1];
        Array.Copy(array, 0, result, 0, index);
        Array.Copy(array, index + 1, result, index, array.Length - index - 1);
        return result;
    }

    // cells apart along the grid (no diagonal steps)
    public static int ComputeCellDistance(Vector2 fromCell, Vector2 toCell) {
        // E.g. from (1, 2) to (4, 0): 3 + 2 = 5; rounding turns the float sum into a whole count.
        return Mathf.RoundToInt(Mathf.Abs(fromCell.x - toCell.x) + Mathf.Abs(fromCell.y - toCell.y));
    }

    /// <summary>
    /// UP and DOWN change x, and RIGHT and LEFT change y, one cell each: (3, 5) going RIGHT gives
    /// (3, 6). Any other value, UNDEFINED included, returns the cell unchanged.
    /// </summary>
    public static Vector2 FindDestinationCell(Vector2 cell, Character.Direction direction) {
        if (direction == Character.Direction.UP) {
            return new Vector2(cell.x + 1, cell.y);
        } else if (direction == Character.Direction.DOWN) {
            return new Vector2(cell.x - 1, cell.y);
        } else if (direction == Character.Direction.RIGHT) {
            return new Vector2(cell.x, cell.y + 1);
        } else if (direction == Character.Direction.LEFT) {
            return new Vector2(cell.x, cell.y - 1);
        }
        return cell;
    }

    /// <summary>
    /// Anything other than the four headings, UNDEFINED included, maps to UNDEFINED.
    /// </summary>
    public static Character.Direction FindOppositeDirection(Character.Direction direction) {
        if (direction == Character.Direction.UP) {
            return Character.Direction.DOWN;
        } else if (direction == Character.Direction.DOWN) {
            return Character.Direction.UP;
        } else if (direction == Character.Direction.RIGHT) {
            return Character.Direction.LEFT;
        } else if (direction == Character.Direction.LEFT) {
            return Character.Direction.RIGHT;
        }
        return Character.Direction.UNDEFINED;
    }

    // a random turnable direction; back the way it came only at a dead end
    public static Character.Direction FindRandomDirection(ref List<Character.Direction> turnableDirections, Character.Direction currentHeading) {
        // No turnable directions gives UNDEFINED.
        if (turnableDirections.Count == 0) {
            return Character.Direction.UNDEFINED;
        }
        Character.Direction back = FindOppositeDirection(currentHeading);
        // E.g. turnable [UP, LEFT, DOWN] while heading UP: back is DOWN and forward is [UP, LEFT],
        // each picked with equal chance. If only [DOWN] is turnable, DOWN is returned. A heading
        // of UNDEFINED excludes nothing.
        List<Character.Direction> forward = turnableDirections.FindAll(d => d != back);
        if (forward.Count == 0) {
            return back;
        }
        return forward[UnityEngine.Random.Range(0, forward.Count)];
    }

    /// <summary>
    /// Takes the first region, in culture order, whose ISO currency code matches and returns its
    /// symbol; an unmatched code comes back as given.
    /// </summary>
    public static string GetCurrencySymbol(string isoCode) {
        foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures)) {
            // RegionInfo's constructor throws ArgumentException for cultures it can't map to a
            // region; those are skipped.
            try {
                RegionInfo region = new RegionInfo(culture.Name);
                if (region.ISOCurrencySymbol == isoCode) {
                    return region.CurrencySymbol;
                }
            } catch (ArgumentException) {
            }
        }
        return isoCode;
    }

    public static Texture2D LoadPNG(string path) {
        if (!File.Exists(path)) {
            return null;
        }
        // The 2 x 2 size is only a start: LoadImage resizes the texture to the decoded image.
        Texture2D tex = new Texture2D(2, 2);
        tex.LoadImage(File.ReadAllBytes(path));
        return tex;
    }

    /// <summary>
    /// Recurses through every descendant, not just direct children.
    /// </summary>
    public static void SetLayer(GameObject obj, int layer) {
        obj.layer = layer;
        foreach (Transform child in obj.transform) {
            SetLayer(child.gameObject, layer);
        }
    }

    public static void SetChildrenShader(GameObject obj, Shader shader) {
        // GetComponentsInChildren includes obj's own renderers but, by default, only active
        // children. Renderer.materials gives this renderer's own material instances, so other
        // objects sharing a material keep their shader.
        foreach (Renderer renderer in obj.GetComponentsInChildren<Renderer>()) {
            foreach (Material material in renderer.materials) {
                material.shader = shader;
            }
        }
    }

    public static void DestroyChildren(Transform parent) {
        // Object.Destroy takes effect only at the end of the frame, so the loop isn't disturbed
        // and the children still exist until then.
        foreach (Transform child in parent) {
            UnityEngine.Object.Destroy(child.gameObject);
        }
    }
}
