/*
 * Decides whether a client and a server version may work together for a given operation. The
 * result is a CheckResult that either signals success or carries a UserException whose message key
 * names the operation and the kind of failure. Major versions must match first. Only for major
 * version 8 are the minors then checked, server before client, and both must be at least 6. For
 * any other matching major version the minor versions are not compared.
 */
using System;
using RentaZo.Activator.Common;
using RentaZo.Common;

namespace RentaZo.Project
{
    public static class PMCompatibilityVersionChecker
    {
        /// <summary>
        /// A null exception means compatible, and ErrorMessage is then null too. Instances come
        /// only from Success and Failed, since the constructor is private.
        /// </summary>
        public class CheckResult
        {
            private readonly UserException userException;

            private CheckResult(UserException userException)
            {
                this.userException = userException;
            }

            public bool VersionsAreCompatible => this.userException == null;
            public string ErrorMessage => this.userException?.Message;

            public UserException Exception => userException;

            public static CheckResult Success()
            {
                return new CheckResult(null);
            }

            public static CheckResult Failed(UserException userException)
            {
                return new CheckResult(userException);
            }
        }

        public enum Operation
        {
            ManageProjects,
            CreateProjects,
            PublishProjects,
            ImportProjects,
            ManageProjectArchives,
            // The operations 120's application object, file-open handler and archives view check.
            AutomatisationAgent,
            ImportToServer,
            ListProjects,
            LoadServerProject,
            OpenProject,
            PackageImportInto,
            ProjectCreate
        }

        /// <summary>
        /// Client 8.5 with server 8.7 passes the major and server tests, then fails on the client
        /// minor with key PMCrossCompatibilityProblem.&lt;operation&gt;.OldClient.Message. Client
        /// 9.0 with server 9.3 succeeds. The operation enters each key through its enum member
        /// name, so renaming a member changes the key passed to UserException.
        /// </summary>
        public static CheckResult CheckCompatibility(RentaZoVersion clientVersion, RentaZoVersion serverVersion, Operation operation)
        {
            // A different major version fails before any minor is looked at. Its message receives
            // the server major and then the client major as arguments.
            if (clientVersion.Major != serverVersion.Major)
            {
                return CheckResult.Failed(new UserException(ExceptionMessageSources.System,
                    $"PMCrossCompatibilityProblem.{operation}.DifferentMajorVersions.Message",
                    serverVersion.Major.ToString(), clientVersion.Major.ToString()));
            }

            if (serverVersion.Major == 8)
            {
                if (serverVersion.Minor < 6)
                {
                    return CheckResult.Failed(new UserException(ExceptionMessageSources.System,
                        $"PMCrossCompatibilityProblem.{operation}.OldServer.Message",
                        serverVersion.Major.ToString(), serverVersion.Minor.ToString()));
                }

                if (clientVersion.Minor < 6)
                {
                    return CheckResult.Failed(new UserException(ExceptionMessageSources.System,
                        $"PMCrossCompatibilityProblem.{operation}.OldClient.Message",
                        serverVersion.Major.ToString(), serverVersion.Minor.ToString()));
                }
            }

            return CheckResult.Success();
        }
    }
}
