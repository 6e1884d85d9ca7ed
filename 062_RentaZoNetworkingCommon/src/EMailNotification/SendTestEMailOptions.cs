/*
 * Test e-mail options: one target address and a subject/body template per message type, keyed by
 * EmailMessageTypeId, which matches keys by their Id text.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.EMailNotification
{
  [Serializable]
  public class SendTestEMailOptions
  {
    public Dictionary<EmailMessageTypeId, TestEMailTemplate> Messages;
    public string EMailAddress;
  }

  [Serializable]
  public class TestEMailTemplate
  {
    public readonly string Subject;
    public readonly string Body;

    /// <summary>
    /// Subject and body are readonly and fixed here.
    /// </summary>
    public TestEMailTemplate(string subject, string body)
    {
      Subject = subject;
      Body = body;
    }
  }
}
