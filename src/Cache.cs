/*
 * Keeps a sprite and the time it was stored, keyed by image name in a dictionary that the caller
 * owns. AddImageToCache throws if the name is already present. UpdateImageCache throws if the name
 * is absent, and otherwise changes the existing entry in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace cyberio
{
    public class Cache
    {
        public DateTime dateStored;
        public Sprite sprite;

        public static void AddImageToCache(string imageName, DateTime dateStored, Sprite sprite, Dictionary<string, Cache> imageCache)
        {
            imageCache.Add(imageName, new Cache { dateStored = dateStored, sprite = sprite });
        }

        public static void UpdateImageCache(string imageName, DateTime dateStored, Sprite sprite, Dictionary<string, Cache> imageCache)
        {
            imageCache[imageName].dateStored = dateStored;
            imageCache[imageName].sprite = sprite;
        }
    }
}
