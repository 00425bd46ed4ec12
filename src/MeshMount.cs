/*
 * On enable, takes the root bone from the grandparent's child named m_RootBoneName.
 */
using UnityEngine;
using Helpers;

public class MeshMount : BaseBehaviour {
	public string m_RootBoneName;
	public SkinnedMeshRenderer m_Mesh;
	
	void OnEnable(){
		m_Mesh = GetComponent<SkinnedMeshRenderer>();
		m_Mesh.rootBone = transform.parent.parent.FindChild(m_RootBoneName);
	}
}
