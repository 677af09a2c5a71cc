/*
 * Shows or hides a character's child HP panel and its shadow component together on visibility
 * change. Start caches both (either may be null) and disables this behaviour's own updates.
 */
using UnityEngine;

public class GameDelegate : MonoBehaviour 
{	
	HPPanel m_hpBar = null;
	FS_ShadowSimple m_shadow = null;

	// Use this for initialization
	void Start () 
	{
		enabled = false;
		m_hpBar = gameObject.GetComponentInChildren<HPPanel>();
		m_shadow = gameObject.GetComponent<FS_ShadowSimple> ();
	}

	void OnPlayerVisibleChanged( bool bShow)
	{
		if( bShow)
		{
			if((m_hpBar != null)){
				m_hpBar.Show();
			}

			if((m_shadow != null) && (!m_shadow.enabled))
			{
				m_shadow.enabled = true;
			}
		}
		else
		{
			if( (m_hpBar != null) )
			{
				m_hpBar.Hide();
			}

			if((m_shadow != null) && m_shadow.enabled)
			{
				m_shadow.enabled = false;
			}
		}
	}

}
