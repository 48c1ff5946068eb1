/*
 * Empty form with no members; it inherits everything from BaseUiForms.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HeroSeleteToGame : BaseUiForms
{
}
