/*
 * Describes avatar missions as data. Each AvatarMissionData pairs a title and a character ID with
 * a list of sub-missions. Each sub-mission names a point type, a container number, the points
 * required, its rewards and a privilege. AvatarMissionContainer holds the full list.
 */
using System.Collections.Generic;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
    public partial class AvatarMissionData
    {
        [DisplayName("标题")] public string Title;
        [DisplayName("角色ID")] public string CharacterID;
        [DisplayName("任务")] public List<AvatarSubMissionData> Missions;
    }

    /// <summary>
    /// One step of an avatar mission: reaching RequiredPoint of MissionType yields RewardList and
    /// Privilege.
    /// </summary>
    public class AvatarSubMissionData
    {
        [DisplayName("积分类型")] public AvatarMissionType MissionType;
        [DisplayName("容器编号")] public int ContainerID;
        [DisplayName("积分")] public int RequiredPoint;
        [DisplayName("奖励物品")] public List<Reward> RewardList;
        [DisplayName("特权")] public AvatarInautuguralPrivilege Privilege;
    }
    public class AvatarMissionContainer
    {
        public List<AvatarMissionData> AvatarMissions;
    }
}
