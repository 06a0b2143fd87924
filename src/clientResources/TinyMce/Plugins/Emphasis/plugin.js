/*
 * SSML emphasis: the emphasisplugin button asks for the level and wraps the selected text in
 * <emphasis level="...">.
 */
tinymce.PluginManager.add('emphasisplugin', function (editor) {
    editor.ui.registry.addButton('emphasisplugin', {
        text: 'emphasis',
        onAction: function () {
            editor.windowManager.open({
                title: 'emphasis',
                body: { type: 'panel', items: [{ type: 'input', name: 'value', label: 'level' }] },
                buttons: [{ type: 'cancel', text: 'Cancel' }, { type: 'submit', text: 'OK', primary: true }],
                onSubmit: function (dialog) {
                    editor.selection.setContent('<emphasis level="' + dialog.getData().value + '">' + editor.selection.getContent() + '</emphasis>');
                    dialog.close();
                }
            });
        }
    });
});
