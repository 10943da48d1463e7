/*
 * Relation between input contexts: None 0, Overrides 1, OverridedBy 2. There is no Length member.
 */
using UnityEngine;

public enum InputContextRelationship : int
{
    None = 0,
    Overrides = 1,
    OverridedBy = 2,
}
