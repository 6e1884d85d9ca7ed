-- The latest entry of each user's migration log (the newest Timestamp per SID).
create view oidc.vUserMigrationLog
as
select l.SID, l.[Timestamp], l.WinSID, l.OriginType, l.AccountOriginId, l.PasswordHash,
       l.PasswordExpiredNotifSent, l.PasswordHistory, l.PasswordModified,
       l.UpcomingPasswordExpiryNotifSent, l.LockoutCounter, l.LockedUntil
from oidc.UserMigrationLog l
where l.[Timestamp] = (select max(m.[Timestamp]) from oidc.UserMigrationLog m where m.SID = l.SID)
