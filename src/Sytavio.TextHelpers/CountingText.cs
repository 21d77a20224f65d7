/*
 * Shows a number on a TextMeshPro or uGUI Text on the same object, optionally animating it from
 * one value to another over time. Each number is formatted either as a huge-money string or with
 * up to m_DecimalCount decimals. The result is then wrapped in the prefix and suffix and passed
 * through the optional modifier. CountTo needs a current value, set by SetValue or by a count that
 * has run.
 */
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.TextHelpers
{
	public class CountingText : MonoBehaviour
	{
		public delegate string TextModifier( string text );

		[SerializeField] string m_Prefix = "";
		[SerializeField] string m_Suffix = "";
		[SerializeField] bool m_HugeMoneyMode;
		[SerializeField] int m_DecimalCount;

		UnityEngine.UI.Text m_Text;
		TMP_Text m_TMPText;
		bool m_IsTMPText;
		bool m_TextComponentFound;

		double? m_CurrentValue;
		TextModifier m_StringModifier;
		Coroutine m_CurrentRoutine;

		void Awake()
		{
			if ( !m_TextComponentFound )
			{
				FindTextComponent();
			}
		}
		void FindTextComponent()
		{
			m_TMPText = GetComponent<TMP_Text>();
			m_IsTMPText = m_TMPText != null;

			m_Text = GetComponent<UnityEngine.UI.Text>();

			m_TextComponentFound = true;
		}

		public TextModifier StringModifier
		{
			set { m_StringModifier = value; }
		}

		void SetText( string text )
		{
			// Covers calls that arrive before Awake has located the text component.
			if ( !m_TextComponentFound )
			{
				FindTextComponent();
			}

			// The prefix and suffix are added first, so the modifier receives the full string.
			text = m_Prefix + text + m_Suffix;

			if ( m_IsTMPText )
			{
				m_TMPText.SetText( m_StringModifier != null ? m_StringModifier( text ) : text );
			}
			else
			{
				m_Text.text = m_StringModifier != null ? m_StringModifier( text ) : text;
			}
		}

		void SetText( double value )
		{
			if ( m_HugeMoneyMode )
			{
				if ( !NumberExtensions.HugeMoneySuffixesInitialized )
				{
					NumberExtensions.GenerateHugeMoneySuffixes();
				}
				SetText( value.ToHugeMoneyString( m_DecimalCount ) );
			}
			else
			{
				// Builds "0." followed by one # per decimal: with 2 decimals, 3.14159 becomes
				// "3.14", and trailing zeros are dropped.
				var format = new StringBuilder();
				format.Append( "0." );
				for ( int i = 0; i < m_DecimalCount; i++ )
				{
					format.Append( '#' );
				}
				SetText( value.ToString( format.ToString() ) );
			}
		}

		public void CountTo( double value, float duration )
		{
			if ( m_CurrentValue == null )
			{
				Debug.LogError( "[CountingText] No value set. Set a value first or use CountFromTo" );
				return;
			}
			CountFromTo( m_CurrentValue.Value, value, duration );
		}

		public void CountFromTo( double baseValue, double targetValue, float duration )
		{
			// Stopping the previous count keeps two coroutines from writing the text at once. The
			// new count starts from baseValue, not from the value currently shown.
			if ( m_CurrentRoutine != null )
			{
				StopCoroutine( m_CurrentRoutine );
			}
			m_CurrentRoutine = StartCoroutine( CountCoroutine( baseValue, targetValue, duration ) );
		}

		public void SetValue( double value )
		{
			m_CurrentValue = value;
			SetText( value );
		}

		/// <summary>
		/// Throws if no value was ever set, because the nullable then holds none.
		/// </summary>
		public double Value => m_CurrentValue.Value;

		System.Collections.IEnumerator CountCoroutine( double fromValue, double toValue, float duration )
		{
			float clock = 0;

			while ( clock < duration )
			{
				// t is taken before the clock advances, so the first frame shows fromValue. With a
				// duration of 1 and 0.25 s frames, it shows 0, 0.25, 0.5 and 0.75 of the way, then
				// the exact target after the loop. A duration of 0 or less skips straight to the
				// target.
				float t = Mathf.Clamp01( clock / duration );
				clock += Time.deltaTime;

				m_CurrentValue = fromValue + ( toValue - fromValue ) * t;
				SetText( m_CurrentValue.Value );

				yield return null;
			}

			m_CurrentValue = toValue;
			SetText( toValue );
		}
	}
}
