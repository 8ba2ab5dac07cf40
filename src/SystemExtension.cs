/*
 * Adds two list and copy helpers. Clone makes a deep copy through a JSON round trip, so only what
 * Json.NET serializes is copied. Move relocates a list item.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// JSON 직렬화를 이용한 깊은 복사
/// </summary>
public static class SystemExtension
{
    public static T Clone<T>(this T source)
    {
        string json = JsonConvert.SerializeObject(source);
        return JsonConvert.DeserializeObject<T>(json);
    }
}

/// <summary>
/// 리스트 항목 위치 이동
/// </summary>
public static class EnumableExteded
{
    public static void Move<T>(this List<T> list, int oldIndex, int newIndex)
    {
        T item = list[oldIndex];
        list.RemoveAt(oldIndex);

        // After RemoveAt, later items shift down by one, so the target index drops by one.
        // Example: Move(0, 3) on A,B,C,D gives B,C,A,D.
        if (newIndex > oldIndex)
            newIndex--;

        list.Insert(newIndex, item);
    }

    public static void Move<T>(this List<T> list, T item, int newIndex)
    {
        if (item != null)
        {
            int oldIndex = list.IndexOf(item);
            // A null or absent item leaves the list unchanged.
            if (oldIndex > -1)
            {
                list.RemoveAt(oldIndex);

                if (newIndex > oldIndex)
                    newIndex--;

                list.Insert(newIndex, item);
            }
        }
    }
}
