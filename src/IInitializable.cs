/*
 * Implemented by components set up with a character GameObject through Initialize.
 */
using UnityEngine;
using UnityEngine.Events;

public interface IInitializable
{
    void Initialize(GameObject character);
}
