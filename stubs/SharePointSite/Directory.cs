// Stand-in for a SharePoint (WSS 3.0) site: the UserGroup service's roles and groups and the Permissions
// service, answered from the in-memory Site (roles, groups, role members, permissions on the web and lists).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace SharePointSite
{
    public class Group
    {
        public int Id, OwnerId;
        public bool OwnerIsUser;
        public string Name, Description;
        public readonly List<User> Users = new List<User>();
        public readonly List<Role> Roles = new List<Role>();
    }

    /// <summary>A mask given on the web or a list (Object "Web" or the list id) to a role, user or group.</summary>
    public class Permission
    {
        public string Object, Type, Member;
        public int MemberId;
        public long Mask;
    }

    public partial class Site
    {
        public readonly List<Group> Groups = new List<Group>();
        /// <summary>The roles given to each user on the web.</summary>
        public readonly Dictionary<User, List<Role>> UserRoles = new Dictionary<User, List<Role>>();
        /// <summary>Permissions on lists, and those of users and groups on the web; a role's mask on the web is its own Mask.</summary>
        public readonly List<Permission> Permissions = new List<Permission>();

        public Role RoleNamed(string name)
        {
            Role role = Roles.Find(r => string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase));
            if (role == null) throw new SoapFault("Role not found.", "The role \"" + name + "\" does not exist on this site.");
            return role;
        }

        public Group GroupNamed(string name)
        {
            Group group = Groups.Find(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase));
            if (group == null) throw new SoapFault("Group cannot be found.", "The group \"" + name + "\" does not exist on this site.");
            return group;
        }

        public User UserNamed(string login)
        {
            User user = FindUser(login);
            if (user == null) throw new SoapFault("User cannot be found.", "The user \"" + login + "\" does not exist on this site.");
            return user;
        }

        /// <summary>The user of this login, added to the site first when it is not there yet.</summary>
        public User EnsureUser(string login, string name, string email)
        {
            if (string.IsNullOrEmpty(login)) throw new SoapFault("User cannot be found.", "No login name was given.");
            User user = FindUser(login);
            if (user != null) return user;
            user = new User { Id = NextPrincipalId(), Name = string.IsNullOrEmpty(name) ? login : name, LoginName = login, Email = email ?? "" };
            Users.Add(user);
            return user;
        }

        /// <summary>Users and groups share one id range.</summary>
        public int NextPrincipalId()
        {
            return Math.Max(Users.Max(u => u.Id), Groups.Count == 0 ? 0 : Groups.Max(g => g.Id)) + 1;
        }
    }

    public partial class SiteServer
    {
        static readonly Dictionary<string, string> RoleTypes = new Dictionary<string, string>
        {
            { "Full Control", "Administrator" }, { "Design", "WebDesigner" }, { "Contribute", "Contributor" }, { "Read", "Reader" }, { "Limited Access", "Guest" },
        };

        static int RoleId(Site site, Role role)
        {
            return 1073741825 + site.Roles.IndexOf(role);
        }

        [Op("UserGroup", "GetRoleCollectionFromWeb")]
        string GetRoleCollectionFromWeb(XmlElement op)
        {
            StringBuilder sb = new StringBuilder("<GetRoleCollectionFromWeb xmlns=\"" + DirectoryNs + "\"><Roles>");
            foreach (Role r in Site.Roles)
                sb.Append("<Role ID=\"" + RoleId(Site, r) + "\" Name=\"" + Esc(r.Name) + "\" Description=\"" + Esc(r.Description)
                    + "\" Type=\"" + (RoleTypes.ContainsKey(r.Name) ? RoleTypes[r.Name] : "None") + "\" />");
            return sb.Append("</Roles></GetRoleCollectionFromWeb>").ToString();
        }

        [Op("UserGroup", "GetGroupCollectionFromSite")]
        string GetGroupCollectionFromSite(XmlElement op)
        {
            StringBuilder sb = new StringBuilder("<GetGroupCollectionFromSite xmlns=\"" + DirectoryNs + "\"><Groups>");
            foreach (Group g in Site.Groups)
                sb.Append("<Group ID=\"" + g.Id + "\" Name=\"" + Esc(g.Name) + "\" Description=\"" + Esc(g.Description) + "\" OwnerID=\"" + g.OwnerId
                    + "\" OwnerIsUser=\"" + (g.OwnerIsUser ? "True" : "False") + "\" />");
            return sb.Append("</Groups></GetGroupCollectionFromSite>").ToString();
        }

        [Op("UserGroup", "AddRole")]
        string AddRole(XmlElement op)
        {
            string name = Arg(op, "roleName");
            if (string.IsNullOrEmpty(name) || Site.Roles.Exists(r => string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase)))
                throw new SoapFault("The role name is not valid.", "The role \"" + name + "\" already exists or is not a valid name.");
            Site.Roles.Add(new Role { Name = name, Description = Arg(op, "description") ?? "", Mask = int.Parse(Arg(op, "permissionMask")) });
            return null;
        }

        [Op("UserGroup", "AddUserToRole")]
        string AddUserToRole(XmlElement op)
        {
            Role role = Site.RoleNamed(Arg(op, "roleName"));
            User user = Site.EnsureUser(Arg(op, "userLoginName"), Arg(op, "userName"), Arg(op, "userEmail"));
            if (!Site.UserRoles.ContainsKey(user)) Site.UserRoles[user] = new List<Role>();
            if (!Site.UserRoles[user].Contains(role)) Site.UserRoles[user].Add(role);
            return null;
        }

        [Op("UserGroup", "AddGroup")]
        string AddGroup(XmlElement op)
        {
            string name = Arg(op, "groupName"), owner = Arg(op, "ownerIdentifier");
            if (string.IsNullOrEmpty(name) || Site.Groups.Exists(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase)))
                throw new SoapFault("The group name is not valid.", "The group \"" + name + "\" already exists or is not a valid name.");
            bool ownerIsUser = string.Equals(Arg(op, "ownerType"), "user", StringComparison.OrdinalIgnoreCase);
            if (!ownerIsUser && !string.Equals(Arg(op, "ownerType"), "group", StringComparison.OrdinalIgnoreCase))
                throw new SoapFault("The owner type is not valid.", "The owner type must be \"user\" or \"group\", not \"" + Arg(op, "ownerType") + "\".");
            int ownerId = ownerIsUser ? Site.UserNamed(owner).Id : Site.GroupNamed(owner).Id;
            Group group = new Group { Id = Site.NextPrincipalId(), Name = name, Description = Arg(op, "description") ?? "", OwnerId = ownerId, OwnerIsUser = ownerIsUser };
            if (!string.IsNullOrEmpty(Arg(op, "defaultUserLoginName")))
                group.Users.Add(Site.EnsureUser(Arg(op, "defaultUserLoginName"), null, null));
            Site.Groups.Add(group);
            return null;
        }

        [Op("UserGroup", "AddGroupToRole")]
        string AddGroupToRole(XmlElement op)
        {
            Role role = Site.RoleNamed(Arg(op, "roleName"));
            Group group = Site.GroupNamed(Arg(op, "groupName"));
            if (!group.Roles.Contains(role)) group.Roles.Add(role);
            return null;
        }

        [Op("UserGroup", "AddUserToGroup")]
        string AddUserToGroup(XmlElement op)
        {
            Group group = Site.GroupNamed(Arg(op, "groupName"));
            User user = Site.EnsureUser(Arg(op, "userLoginName"), Arg(op, "userName"), Arg(op, "userEmail"));
            if (!group.Users.Contains(user)) group.Users.Add(user);
            return null;
        }

        /// <summary>"Web" (the web at the request URL, whatever its name) or the id of the named list.</summary>
        string PermissionObject(XmlElement op)
        {
            string type = Arg(op, "objectType");
            if (string.Equals(type, "Web", StringComparison.OrdinalIgnoreCase)) return "Web";
            if (string.Equals(type, "List", StringComparison.OrdinalIgnoreCase)) return Site.List(Arg(op, "objectName")).Id;
            throw new SoapFault("The object type is not valid.", "The object type must be \"Web\" or \"List\", not \"" + type + "\".");
        }

        [Op("Permissions", "GetPermissionCollection")]
        string GetPermissionCollection(XmlElement op)
        {
            string obj = PermissionObject(op);
            StringBuilder sb = new StringBuilder("<GetPermissionCollection xmlns=\"" + DirectoryNs + "\"><Permissions>");
            if (obj == "Web")
                foreach (Role r in Site.Roles)
                    sb.Append(PermissionElement(new Permission { Type = "role", Member = r.Name, MemberId = RoleId(Site, r), Mask = r.Mask }));
            foreach (Permission p in Site.Permissions.Where(p => p.Object == obj))
                sb.Append(PermissionElement(p));
            return sb.Append("</Permissions></GetPermissionCollection>").ToString();
        }

        static string PermissionElement(Permission p)
        {
            return "<Permission MemberID=\"" + p.MemberId + "\" Mask=\"" + p.Mask + "\" MemberIsUser=\"" + (p.Type == "user" ? "True" : "False")
                + "\" MemberGlobal=\"" + (p.Type == "group" ? "True" : "False") + "\" "
                + (p.Type == "user" ? "UserLogin" : p.Type == "group" ? "GroupName" : "RoleName") + "=\"" + Esc(p.Member) + "\" />";
        }

        [Op("Permissions", "AddPermission")]
        string AddPermission(XmlElement op)
        {
            string obj = PermissionObject(op), type = (Arg(op, "permissionType") ?? "").ToLowerInvariant(), name = Arg(op, "permissionIdentifier");
            long mask = int.Parse(Arg(op, "permissionMask"));
            Permission p = new Permission { Object = obj, Type = type, Mask = mask };
            if (type == "role")
            {
                Role role = Site.RoleNamed(name);
                if (obj == "Web") { role.Mask = mask; return null; }
                p.Member = role.Name; p.MemberId = RoleId(Site, role);
            }
            else if (type == "user") { User u = Site.UserNamed(name); p.Member = u.LoginName; p.MemberId = u.Id; }
            else if (type == "group") { Group g = Site.GroupNamed(name); p.Member = g.Name; p.MemberId = g.Id; }
            else throw new SoapFault("The permission type is not valid.", "The permission type must be \"role\", \"user\" or \"group\", not \"" + type + "\".");
            Site.Permissions.RemoveAll(x => x.Object == obj && x.Type == type && x.MemberId == p.MemberId);
            Site.Permissions.Add(p);
            return null;
        }
    }
}
