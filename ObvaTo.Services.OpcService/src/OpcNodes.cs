using System;
using Opc.Ua;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Services.OpcService {
    /// <summary>
    /// Node of a system node (server of the complex) under the "Equips" folder.
    /// </summary>
    internal class OpcNodeSystemNode : BaseObjectState {
        internal OpcNodeSystemNode(NodeState parent) : base(parent) {
            TypeDefinitionId = ObjectTypeIds.FolderType;
        }

        internal DbSystemNode SystemNode { get; set; }
    }

    /// <summary>
    /// Node of a group connection.
    /// </summary>
    internal class OpcNodeGroupConnection : BaseObjectState {
        internal OpcNodeGroupConnection(NodeState parent) : base(parent) {
            TypeDefinitionId = ObjectTypeIds.FolderType;
        }

        internal DbGroupConnection GroupConnection { get; set; }
    }

    /// <summary>
    /// Node of an equipment.
    /// </summary>
    internal class OpcNodeEquip : BaseObjectState {
        internal OpcNodeEquip(NodeState parent) : base(parent) {
            TypeDefinitionId = ObjectTypeIds.FolderType;
        }

        internal DbEquip Equip { get; set; }
    }

    /// <summary>
    /// Node of a parameter set of an equipment; <see cref="LastUpdateAtTask"/> is the tick count of the last poll result.
    /// </summary>
    internal class OpcNodeEquipSet : BaseObjectState {
        internal OpcNodeEquipSet(NodeState parent) : base(parent) {
            TypeDefinitionId = ObjectTypeIds.FolderType;
        }

        internal DbEquip Equip { get; set; }

        internal DbSet Set { get; set; }

        internal uint? LastUpdateAtTask { get; set; }
    }

    /// <summary>
    /// Variable of a set parameter: the value in the published unit and data type, and the unit the device reports.
    /// </summary>
    internal class OpcNodeEquipSetParam : BaseDataVariableState {
        private PropertyState<EUInformation> engineeringUnits;

        internal OpcNodeEquipSetParam(NodeState parent) : base(parent) {
            TypeDefinitionId = VariableTypeIds.BaseDataVariableType;
            ReferenceTypeId = ReferenceTypeIds.HasComponent;
        }

        internal DbEquip Equip { get; set; }

        internal DbSetParam SetParam { get; set; }

        internal MeasureUnitInfo NeedMeasureUnit { get; set; }

        internal DataTypeInfo NeedDataType { get; set; }

        internal MeasureUnitInfo EquipMeasureUnit { get; set; }

        /// <summary>
        /// The EngineeringUnits property is a child node of the variable.
        /// </summary>
        internal PropertyState<EUInformation> EngineeringUnits {
            get => engineeringUnits;
            set {
                if(engineeringUnits != null)
                    RemoveChild(engineeringUnits);
                engineeringUnits = value;
                if(value != null)
                    AddChild(value);
            }
        }
    }

    /// <summary>
    /// A finished device value for one variable, as applied by <see cref="VspNodeManager.OnDataChange(UpdateValueArgs)"/>.
    /// </summary>
    internal class UpdateValueArgs {
        internal VspNodeTask Task { get; set; }
        internal OpcNodeEquipSetParam Variable { get; set; }
        internal object Value { get; set; }
        internal MeasureUnitInfo MeasureUnit { get; set; }
        internal StatusCode StatusCode { get; set; }
        internal DateTime Timestamp { get; set; }
    }

    /// <summary>
    /// A listener that waits for an OPC equipment task (<see cref="TsOpcEquipTask.Subscriptions"/>).
    /// </summary>
    internal interface ITsOpcEquipTaskSubscription {
    }
}
