/*
 * Defines the XML shape that XmlSerializer binds the server's execution items to. Tasks holds the
 * ExecutionItem elements, and each item carries optional payload branches plus a Type attribute
 * telling which kind applies. The start branch nests service information and the ALM connection,
 * test set, test, instance, run and configuration details. Values stay strings as sent; numbers
 * and GUIDs are not parsed here. Anonymous types and an empty namespace make element names, taken
 * from property names, drive the mapping.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task
{
    /// <summary>
    /// The root of the execution items the server sends: &lt;Tasks&gt; holding one or more
    /// &lt;ExecutionItem&gt; elements.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DesignerCategory("code")]
    public class Tasks
    {
        /// <summary>
        /// Unwrapped array: each ExecutionItem child of Tasks becomes one entry, with no wrapping
        /// array element. With no such children the property stays null.
        /// </summary>
        [XmlElement("ExecutionItem")]
        public ExecutionItem[] ExecutionItem { get; set; }
    }

    /// <summary>
    /// One execution item: a test to start (TestExecutionItemStart), an operation on a running
    /// item (TestExecutionItemOperation) or a maintenance job (MaintenanceOperations). Type tells
    /// which kind of item it is.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [DesignerCategory("code")]
    public class ExecutionItem
    {
        /// <summary>
        /// Each payload branch binds to a child element of the same name, and an absent element
        /// leaves its property null. Consumers read the branch that matches Type.
        /// </summary>
        public TestExecutionItemStart TestExecutionItemStart { get; set; }

        public TestExecutionItemOperation TestExecutionItemOperation { get; set; }

        public MaintenanceOperations MaintenanceOperations { get; set; }

        /// <summary>
        /// The schema type is integer, but the value reaches code as the raw string, and users must
        /// parse it.
        /// </summary>
        [XmlElement(DataType = "integer")]
        public string ExecutionItemId { get; set; }

        /// <summary>
        /// Passed through as text, with no format imposed by this type.
        /// </summary>
        public string ServerVersion { get; set; }

        /// <summary>
        /// Read from an attribute on the ExecutionItem element, not a child element. An enum name
        /// XmlSerializer does not know makes deserialization fail.
        /// </summary>
        [XmlAttribute]
        public ExecutionItemType Type { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [DesignerCategory("code")]
    public class TestExecutionItemStart
    {
        /// <summary>
        /// A start item's content sits entirely under its Core element.
        /// </summary>
        public Core Core { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [DesignerCategory("code")]
    public class TestExecutionItemOperation
    {
        /// <summary>
        /// The operation to apply to an item already sent, instead of a new start.
        /// </summary>
        public StateOperation StateOperation { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [DesignerCategory("code")]
    public class Core
    {
        public ServiceInfo ServiceInfo { get; set; }

        public TestingToolCommonInfo TestingToolCommonInfo { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [DesignerCategory("code")]
    public class ServiceInfo
    {
        public string TestType { get; set; }

        /// <summary>
        /// Arrives as text and is not checked or converted to a Guid during deserialization.
        /// </summary>
        public string TestingToolGuid { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [DesignerCategory("code")]
    public class TestingToolCommonInfo
    {
        public ConnectionInfo ConnectionInfo { get; set; }

        public TestSetInfo TestSetInfo { get; set; }

        public TestInfo TestInfo { get; set; }

        public TestInstanceInfo TestInstanceInfo { get; set; }

        public RunInfo RunInfo { get; set; }

        public TestConfigurationInfo TestConfigurationInfo { get; set; }

        /// <summary>
        /// Kept as the server sends it; nothing here reads or validates it.
        /// </summary>
        public string ReservationId { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [DesignerCategory("code")]
    public class ConnectionInfo
    {
        public string ALMServerAddress { get; set; }

        public string DomainName { get; set; }

        public string ProjectName { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// Holds the password exactly as received in the XML; this type does not transform it.
        /// </summary>
        public string Password { get; set; }

        public string ProjectPath { get; set; }

        public string ComputerName { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [DesignerCategory("code")]
    public class TestSetInfo
    {
        public string TestSetId { get; set; }

        public string TestSetPath { get; set; }

        public string TestSetName { get; set; }

        public string TestSetBaselineId { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [DesignerCategory("code")]
    public class TestInfo
    {
        public string TestId { get; set; }

        public string TestPath { get; set; }

        public string TestName { get; set; }

        public string TestFolderId { get; set; }

        /// <summary>
        /// The property name is the XML element name, so renaming it, spelling included, breaks
        /// binding to the server's XML.
        /// </summary>
        public string TestResposibleTester { get; set; }

        public string TestStatus { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [DesignerCategory("code")]
    public class TestInstanceInfo
    {
        public string TestInstanceId { get; set; }

        /// <summary>
        /// Bound like the other fields: an absent element leaves it null.
        /// </summary>
        public string TestInstanceOldId { get; set; }

        public string TestInstanceTesterName { get; set; }

        public string TestExecConfiguration { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [DesignerCategory("code")]
    public class RunInfo
    {
        public string RunName { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [DesignerCategory("code")]
    public class TestConfigurationInfo
    {
        public string TestConfigurationId { get; set; }

        public string TestConfigurationName { get; set; }

        public string TestConfigurationDataState { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [DesignerCategory("code")]
    public class MaintenanceOperations
    {
        /// <summary>
        /// This shape has room for a single operation per maintenance item.
        /// </summary>
        public MaintenanceOperation MaintenanceOperation { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [DesignerCategory("code")]
    public class MaintenanceOperation
    {
        public string TaskId { get; set; }

        public HostPurposes HostPurposes { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [DesignerCategory("code")]
    public class HostPurposes
    {
        /// <summary>
        /// Unwrapped array: each HostPurpose child of HostPurposes becomes one string entry, in
        /// document order.
        /// </summary>
        [XmlElement("HostPurpose")]
        public string[] HostPurpose { get; set; }
    }
}
