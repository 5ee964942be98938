/*
 * Holds a notification subscription: name, priority, and flags to include related equipment and
 * measure schemes. It also holds the object sources for each, id lists of equipment, equipment
 * lists, points, point lists, point groups and nodes, and balance group and event settings.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Infrastructure.Users;

namespace ObvaTo.Services.WebService.Models.Subscriptions
{
    [System.Reflection.Obfuscation(Exclude = false)]
    public class Subscription
    {
        public Int32? Id { get; set; }

        public String Name { get; set; }

        public NotificationPriorityEnum Priority { get; set; }

        public Boolean IncludeRelatedEquips { get; set; }

        public Boolean IncludeRelatedMeasureSchemes { get; set; }

        public ObjectSourceEnum SourceEquip { get; set; }

        public ObjectSourceEnum SourceMeasureScheme { get; set; }

        public List<Int32> Equips { get; set; }

        public List<Int32> EquipLists { get; set; }

        public List<Int32> Points { get; set; }

        public List<Int32> PointLists { get; set; }

        public List<Int32> PointGroups { get; set; }

        public List<Int32> Nodes { get; set; }

        public List<BalanceGroupProp> BalanceGroups { get; set; }

        public List<EventProp> Events { get; set; }


    }
}
