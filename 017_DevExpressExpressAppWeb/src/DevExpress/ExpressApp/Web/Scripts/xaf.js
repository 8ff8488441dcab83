// The framework's client functions: popup windows, postbacks of controls, grid row clicks and
// the lookup callbacks the editors write.
var xafMouseMoved = false;
function xafMD() { xafMouseMoved = false; return true; }
function xafMM() { xafMouseMoved = true; return true; }
function xafClk() { return !xafMouseMoved; }
function xafDoPostBack(target, argument) { __doPostBack(target, argument); }
function xafHtmlDecode(text) {
	if(text == null) return '';
	var element = document.createElement('textarea');
	element.innerHTML = text;
	return element.value;
}
function xafShowError(message) {
	var area = document.getElementById('ErrorInfo');
	if(area) { area.style.display = ''; area.innerText = message; }
	else alert(message);
}
function xafShowPopup(url, width, height, onClosed) {
	window.xafPopupClosed = onClosed;
	var popup = window.open(url, '_blank', 'width=' + width + ',height=' + height + ',resizable=yes,scrollbars=yes');
	if(popup) popup.focus();
	return false;
}
function xafClosePopup() {
	var opener = window.opener;
	if(opener && !opener.closed) {
		if(opener.xafPopupClosed) { opener.xafPopupClosed(); opener.xafPopupClosed = null; }
		else if(opener.document.forms.length > 0 && opener.__doPostBack) opener.__doPostBack('', 'xafPostBackForced');
	}
	window.close();
}
function xafFindLookupProcessFindObject(uniqueId, hiddenId, autoPostBack, key) {
	if(key == null) return;
	var hidden = document.getElementById(hiddenId);
	if(hidden) hidden.value = key;
	__doPostBack(uniqueId, 'found' + key);
}
// After the Add... popup: the new object's key (window.ddLookupResult) goes to the drop-down lookup's
// callback, whose result ("comboId><text<value|...", the chosen item ending in "<") refills the combo.
function xafDropDownLookupProcessNewObject(uniqueId, autoPostBack) {
	var key = window.ddLookupResult;
	window.ddLookupResult = null;
	if(key == null) return;
	WebForm_DoCallback(uniqueId, key, function(result) {
		var parts = result.split('><'), items = parts[1].split('|'), select = document.getElementById(parts[0] + '_I');
		select.options.length = 0;
		for(var i = 0; i < items.length; i++) {
			var item = items[i].split('<');
			select.options[i] = new Option(xafHtmlDecode(item[0]), i);
			select.options[i].setAttribute('data-value', item[1]);
			if(item.length > 2) select.selectedIndex = i;
		}
		if(autoPostBack && select.onchange) select.onchange();
	}, null, null, false);
}
// The client object of a parametrized action's box (window.<id>, as the box's script makes it):
// SetEnabled enables or disables the box's button and editor, the controls <id>_Button and <id>_Editor.
function ParametrizedActionClientControl(id) { this.id = id; }
ParametrizedActionClientControl.prototype = {
	SetEnabled: function(enabled) { window[this.id + '_Button'].SetEnabled(enabled); window[this.id + '_Editor'].SetEnabled(enabled); }
};
function itemClick(id, index) { __doPostBack(id, index); }
