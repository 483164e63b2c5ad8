/*
 * Empty subclass that exposes the Unity CSV loader under the CSVParser name.
 */
using UnityEngine;

namespace AS
{
    public class CSVParser : CSVUnityLoader
    {
    }
}
