/*
 * Describes a mission whose description is a format template filled with the goal quantity.
 */
using System;
using JsonFx.Json;

public class Mission
{
    public string name = String.Empty;
    public string description = String.Empty;
    public int goal_quantity = 0;
    public int reward = 0;

    // Description formated with goal_quantity
    [JsonIgnore]
    public string Description { get { return string.Format(this.description, goal_quantity); } }
}
