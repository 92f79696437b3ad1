// The host's stand-in for the tactics screen's layout (the pitch's formation, the bench's and the squad's rows): the
// engine stand-in lays nothing out, so each shirt is given a place of its own on the screen, a column for its list
// and a row for its place in it, where the mouse finds its box. A shirt let go goes back onto its place, as its
// anchored position puts it back in Unity.
using System.Collections.Generic;
using cyberio;
using UnityEngine;

namespace Example
{
    public sealed class ScreenSpot : MonoBehaviour
    {
        static readonly Dictionary<Transform, int> lists = new Dictionary<Transform, int>();

        void LateUpdate()
        {
            Transform list = transform.parent;
            if (list == null) return;
            int column;
            if (!lists.TryGetValue(list, out column)) lists[list] = column = lists.Count;
            transform.position = new Vector3(10f + 2f * column, 2f * transform.GetSiblingIndex(), 0f);
            Transform shirt = GetComponent<TacticsPlayer>().dragDropElement.transform;
            if (shirt.parent == transform) shirt.localPosition = Vector3.zero;
        }
    }
}
