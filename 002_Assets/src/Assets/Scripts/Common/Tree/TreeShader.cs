/*
 * Pushes four colour and opacity pairs set in the Inspector into the shared material of this
 * object's SpriteRenderer. Awake caches the material and writes all eight values once, and
 * ExecuteInEditMode makes this happen in the editor as well. Because the material is shared, the
 * values reach every renderer using it, so the last object to wake decides what they all show.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TreeShader : MonoBehaviour
{
    [SerializeField] private Color _multiplyColor;
    [Range(0,1)]
    [SerializeField] private float _multiplyOpacity;
    [SerializeField] private Color _overlayColor;
    [Range(0,1)]
    [SerializeField] private float _overlayOpacity;
    [SerializeField] private Color _screenColor;
    [Range(0,1)]
    [SerializeField] private float _screenOpacity;
    [SerializeField] private Color _overwriteColor;
    [Range(0,1)]
    [SerializeField] private float _overwriteOpacity;

	private Material _material;

	/// <summary>
	/// Property IDs are computed once per class, so each write passes an integer ID instead of
	/// hashing the name.
	/// </summary>
	private static int _multiplyColorProperty = Shader.PropertyToID("_multiplyColor");
	private static int _multiplyOpacityProperty = Shader.PropertyToID("_multiplyOpacity");
	private static int _overlayColorProperty = Shader.PropertyToID("_overlayColor");
	private static int _overlayOpacityProperty = Shader.PropertyToID("_overlayOpacity");
	private static int _screenColorProperty = Shader.PropertyToID("_screenColor");
	private static int _screenOpacityProperty = Shader.PropertyToID("_screenOpacity");
	private static int _overwriteColorProperty = Shader.PropertyToID("_overwriteColor");
	private static int _overwriteOpacityProperty = Shader.PropertyToID("_overwriteOpacity");

    private void Awake()
    {
		// Needs a SpriteRenderer on this same object.
		_material = GetComponent<SpriteRenderer>().sharedMaterial;
        UpdateMaterial();
    }

    private void UpdateMaterial()
    {
		_material.SetColor(_multiplyColorProperty, _multiplyColor);
		_material.SetColor(_overlayColorProperty, _overlayColor);
		_material.SetColor(_screenColorProperty, _screenColor);
		_material.SetColor(_overwriteColorProperty, _overwriteColor);

		_material.SetFloat(_multiplyOpacityProperty, _multiplyOpacity);
		_material.SetFloat(_overlayOpacityProperty, _overlayOpacity);
		_material.SetFloat(_screenOpacityProperty, _screenOpacity);
		_material.SetFloat(_overwriteOpacityProperty, _overwriteOpacity);
    }
}
