/*
 * Builds default player names of the form "Player#" plus a number from 2759 up to 98461. Also
 * loads newline-separated name lists from Resources, returning null when the asset is absent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Default.Utils
{
    public static class NameGenerator
    {
        public static string GetName()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append("Player#");
            builder.Append(Random.Range(2759, 98462));

            // Removing a character steps i back, so the character shifted into its place is
            // checked too.
            for (int i = 0; i < builder.Length; i++) if (builder[i] == '\r' || builder[i] == '\t' || builder[i] == '\n') { builder.Remove(i, 1); i--; }
            return builder.ToString();
        }

        public static string[] LoadNames(string fileName)
        {
            TextAsset txt = Resources.Load<TextAsset>(fileName);
            if (txt != null)
            {
                return txt.text.Split('\n');
            }
            return null;
        }
    }
}
