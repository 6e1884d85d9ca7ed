/*
 * Defines the filter vocabulary for searching a translation memory from a command bar, as an
 * override of hooks on the SearchParser base. AddPropertyDefinitions builds one PropertyDefiniton
 * per searchable field: context ID, role, ID, corrected flag and creation date. For each it picks
 * a data type, the keyword the user types, a grid cell editor and the operators it allows, then
 * registers it with the base in the CommandBar context. The role filter also registers four enum
 * values, and the corrected flag registers Yes and No expressions. The private helper builds a
 * text filter the same way for a named meta property.
 */
using System;
using System.Collections.Generic;
using RentaZo.Controls.WPF.Common;
using RentaZo.Controls.WPF.Common.Legacy;
using RentaZo.TranslationMemory.Common;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.TranslationMemory;

namespace RentaZo.TranslationMemory.GUI.DirectEdit
{
    class TMSearchParser : SearchParser
    {
        public RentaZo.TranslationMemory.Common.TMMetaScheme TMMetaScheme { get; set; }

        protected override void AddPropertyDefinitions()
        {
            // This is set before any definition is added, so every property below is registered
            // while the prefix is already in place.
            this.keywordDictionary.ResourcePrefix = "TMFiltering";

            // The fifth argument is the one the ID and date definitions label as the default
            // value; this text filter and the role filter pass true where those pass false.
            RentaZo.Controls.WPF.Common.Legacy.PropertyDefiniton contextIDP = new PropertyDefiniton("ContextIDP", typeof(string), base.typeRegistry.GetDataType(typeof(string)), new List<string>() { "ContextID" }, true, EditGridCellTypeEnum.String, ReferenceContext.CommandBar);
            // These are the six text operators; addStringPoperty offers the same list for meta
            // properties.
            contextIDP.AddElements(new List<string>() { "BeginsWith", "EndsWith", "Contains", "NotContains", "Equals", "NotEquals" }, base.operatorCollection, ReferenceContext.CommandBar);
            base.AddPropertyDefinition(contextIDP, ReferenceContext.CommandBar);

            string roleName = "RoleP";

            Type type = typeof(RentaZo.CoreStructures.Roles);

            // The role's data type is an EnumerableType built around only the Contains operator,
            // not one taken from typeRegistry; Equals and NotEquals are then attached as the
            // operators the user can pick.
            RentaZo.Controls.WPF.Common.Legacy.PropertyDefiniton roleP = new PropertyDefiniton(roleName, type, new EnumerableType(new List<Operator>() { base.operatorCollection.GetOperator("Contains") }, "enumerable"), new List<string>() { "Role" }, true, EditGridCellTypeEnum.Singlelist, ReferenceContext.CommandBar);
            roleP.AddElements(new List<string>() { "Equals", "NotEquals" }, base.operatorCollection, ReferenceContext.CommandBar);

            // Four roles are offered. Each display text is looked up in RoleNames with the same
            // Roles value that is stored as the enum value, so the label and the value stay
            // paired.
            base.AddEnumValue(RentaZo.TranslationMemory.Common.TMRoleNames.RoleNames[RentaZo.CoreStructures.Roles.User], RentaZo.CoreStructures.Roles.User, roleP);
            base.AddEnumValue(RentaZo.TranslationMemory.Common.TMRoleNames.RoleNames[RentaZo.CoreStructures.Roles.Administrator], RentaZo.CoreStructures.Roles.Administrator, roleP);
            base.AddEnumValue(RentaZo.TranslationMemory.Common.TMRoleNames.RoleNames[RentaZo.CoreStructures.Roles.Manager], RentaZo.CoreStructures.Roles.Manager, roleP);
            base.AddEnumValue(RentaZo.TranslationMemory.Common.TMRoleNames.RoleNames[RentaZo.CoreStructures.Roles.Reviewer], RentaZo.CoreStructures.Roles.Reviewer, roleP);
            base.AddPropertyDefinition(roleP, ReferenceContext.CommandBar);
            
            // Numeric ID filter, typed as "Key" and limited to the comparisons >, < and =.
            PropertyDefiniton idp = new PropertyDefiniton("ID", typeof(int), base.typeRegistry.GetDataType(typeof(int)), new List<string>() { "Key" }, false /*default value*/, EditGridCellTypeEnum.String, ReferenceContext.CommandBar);
            idp.AddElements(new List<string>() { ">", "<", "=" }, base.operatorCollection, ReferenceContext.CommandBar);
            base.AddPropertyDefinition(idp, ReferenceContext.CommandBar);
            
            PropertyDefiniton isCorrectedP = new PropertyDefiniton("IsCorrectedP", typeof(bool), base.typeRegistry.GetDataType(typeof(bool)), new List<string>() { "IsCorrected" }, false /*default value*/, EditGridCellTypeEnum.Singlelist, ReferenceContext.CommandBar);
            isCorrectedP.AddElements(new List<string>() { "Equals", "NotEquals" }, base.operatorCollection, ReferenceContext.CommandBar);
            // The Yes and No values are registered as UInt16 expressions, although the property
            // itself is typed bool.
            isCorrectedP.AddReference(new OperatorExpressionReference(CustomExpressionCollection.GetOperatorExpression("Yes"), ReferenceContext.CommandBar, typeof(UInt16), "Yes"));
            isCorrectedP.AddReference(new OperatorExpressionReference(CustomExpressionCollection.GetOperatorExpression("No"), ReferenceContext.CommandBar, typeof(UInt16), "No"));
		    AddPropertyDefinition(isCorrectedP, ReferenceContext.CommandBar);

            // CreationDate
            PropertyDefiniton creationDateP = new PropertyDefiniton("CreationDateP", typeof(System.DateTime), base.typeRegistry.GetDataType(typeof(System.DateTime)), new List<string>() { "CreationDate" }, false /*default value*/, EditGridCellTypeEnum.DateTime, ReferenceContext.CommandBar);
            // Between is the only operator here that takes a range; the others compare against a
            // single date.
            creationDateP.AddElements(new List<string>() { "Equals", "Before", "After", "Between" }, base.operatorCollection, ReferenceContext.CommandBar);
            AddPropertyDefinition(creationDateP, ReferenceContext.CommandBar);
        }

        protected override void AddOtherLanguageElements()
        {
            Operator oneOfOp = operatorCollection.GetOperator("OneOf");
        }

        private void addStringPoperty(string metaPropertyName)
        {
            // The definition name is the meta property name plus "P", following ContextIDP, while
            // the keyword is the bare name; for example "Client" gives a definition "ClientP" with
            // keyword "Client".
            PropertyDefiniton stringP = new PropertyDefiniton(metaPropertyName + "P", typeof(string), base.typeRegistry.GetDataType(typeof(string)), new List<string>() { metaPropertyName }, true, EditGridCellTypeEnum.String, ReferenceContext.CommandBar);
            stringP.AddElements(new List<string>() { "BeginsWith", "EndsWith", "Contains", "NotContains", "Equals", "NotEquals" }, base.operatorCollection, ReferenceContext.CommandBar);
            base.AddPropertyDefinition(stringP, ReferenceContext.CommandBar);
        }

        private void addNumberProperty()
        {
        }

        private void addDateProperty()
        {
        }

        private void addMultListProperty()
        {
        }

        private void addSingleListProperty()
        {
        }
    }
}
