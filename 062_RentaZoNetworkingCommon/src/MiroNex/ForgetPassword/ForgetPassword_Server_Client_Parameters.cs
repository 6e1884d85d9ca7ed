/*
 * Defines three serializable data contracts: a username, a token, and a token-lookup result
 * holding a validity flag, an associated username and an admin flag. Each one is filled once
 * through its constructor and exposes only readonly fields.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ForgetPassword
   {
   [DataContract]
   public class ForgetPasswordParams
      {
      [DataMember]
      public readonly string Username;

      public ForgetPasswordParams (string username)
         {
         Username = username;
         }
      }

   [DataContract]
   public class GetTokenInfoParams
      {
      [DataMember]
      public readonly string Token;

      public GetTokenInfoParams(string token)
         {
         Token = token;
         }
      }


   [DataContract]
   public class PasswordResetTokenInformation
      {
      [DataMember]
      public readonly bool IsValid;

      [DataMember]
      public readonly string AssociatedUsername;

      [DataMember]
      public readonly bool IsAdmin;

      /// <summary>
      /// The three values are stored exactly as given. Nothing here links them, so a result marked
      /// invalid can still carry a username or an admin flag.
      /// </summary>
      public PasswordResetTokenInformation (bool isValid, string associatedUsername, bool isAdmin)
         {
         IsValid = isValid;
         AssociatedUsername = associatedUsername;
         IsAdmin = isAdmin;
         }
      }
   }
