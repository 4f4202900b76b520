using System.Collections.Generic;
using UnityEngine;
using Game;

namespace ZenmeNia
{
	/// <summary>
	/// Makes roles from their prefab under role/: the player's avatar, dressed and coloured as the
	/// record's chosen role, kept across scenes; and temporary roles such as customers.
	/// </summary>
	public class TallenorRoleControl
	{
		const string PlayerPrefab = "tallenor";

		TallenorRoleEntity m_CurRole;

		[Inject]
		public GameRecordStateModel recordStateModel { get; set; }

		/// <summary>
		/// The player's avatar, made on first use from the record's chosen role.
		/// </summary>
		public TallenorRoleEntity CurRole
		{
			get
			{
				if (m_CurRole == null)
				{
					recordStateModel.CheckRecordRole();
					m_CurRole = CreateTempRole(PlayerPrefab, "CurRole", null, true);
					Object.DontDestroyOnLoad(m_CurRole.gameObject);
					RecordRoleData roleData = recordStateModel.GetCurRecordRole;
					if (roleData != null)
					{
						m_CurRole.Dress.AddDressItem(roleData.dressList, null);
						recordStateModel.SetRoleSkinColor(m_CurRole.transform, roleData.skinColorIndex);
					}
				}
				return m_CurRole;
			}
		}

		/// <summary>
		/// Makes a role from its prefab under the parent; with a shadow the role gets the shadow
		/// part that scenes tilt.
		/// </summary>
		public TallenorRoleEntity CreateTempRole(string prefabName, string roleName, Transform parent, bool withShadow)
		{
			GameObject role = TallenorLoad.Instantiate("role/" + prefabName, parent, TallenorLoad.TransStayOption.Local);
			if (role == null)
			{
				role = new GameObject();
				role.transform.SetParent(parent, false);
			}
			role.name = roleName;
			TallenorRoleEntity entity = role.GetComponent<TallenorRoleEntity>();
			if (entity == null)
			{
				entity = role.AddComponent<TallenorRoleEntity>();
			}
			if (withShadow)
			{
				entity.Shadow.enabled = true;
			}
			return entity;
		}
	}
}
