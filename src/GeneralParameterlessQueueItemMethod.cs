/*
 * A parameterless, void-returning delegate type, so a stored item takes no arguments and returns
 * nothing.
 */
using UnityEngine;
using Zenmevel.Universal;

public delegate void GeneralParameterlessQueueItemMethod();
