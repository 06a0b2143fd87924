/*
 * SSML amazon:effect: the amazoneffectplugin button asks for the name and wraps the selected text in
 * <amazon:effect name="...">.
 */
tinymce.PluginManager.add('amazoneffectplugin', function (editor) {
    editor.ui.registry.addButton('amazoneffectplugin', {
        text: 'amazon:effect',
        onAction: function () {
            editor.windowManager.open({
                title: 'amazon:effect',
                body: { type: 'panel', items: [{ type: 'input', name: 'value', label: 'name' }] },
                buttons: [{ type: 'cancel', text: 'Cancel' }, { type: 'submit', text: 'OK', primary: true }],
                onSubmit: function (dialog) {
                    editor.selection.setContent('<amazon:effect name="' + dialog.getData().value + '">' + editor.selection.getContent() + '</amazon:effect>');
                    dialog.close();
                }
            });
        }
    });
});
