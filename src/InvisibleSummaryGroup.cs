/*
 * Two-member enum: None is 0 and the default, and AI is 1.
 */
using UnityEngine;
using Zenmevel.Universal;

public enum InvisibleSummaryGroup : int
{
    None = 0,
    AI = 1
}
