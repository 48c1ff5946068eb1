/*
 * Empty form; all display and lookup behavior comes from BaseUiForms.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class AttackForm : BaseUiForms
{
}
