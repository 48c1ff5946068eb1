/*
 * Empty BaseUiForms subclass with no members of its own.
 */
using UnityEngine;

public class Zhezhao : BaseUiForms
{
}
