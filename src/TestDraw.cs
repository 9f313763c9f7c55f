/*
 * Test component with a string field drawn through the NGUISprite attribute.
 */
using UnityEngine;

public class TestDraw : MonoBehaviour 
{
    [NGUISprite]
    public string sprite;
}
