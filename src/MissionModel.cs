/*
 * Tracks one user's progress on a mission, with static actions to fetch missions and daily
 * progress and to update the quantity.
 */
using UnityEngine;
using JsonFx.Json;

public class MissionModel : Model {
    public static ModelAction Get = new ModelAction("id");
    public static ModelAction GetDailyMissionProgress = new ModelAction("user_id");
    public static ModelAction UpdateProgress = new ModelAction("user_id", "progress_quantity");
    
    /// <summary>
    /// The nested Mission supplies the goal, so progress_quantity can be compared with
    /// mission.goal_quantity.
    /// </summary>
    public Mission mission;
    
    public bool completed = false;
    public int progress_quantity = 0;
    public int user_id = 0;
}
